/*
 * Builds a render settings panel whose Eto.Forms controls are bound to the map settings in
 * QvxApp.Settings.Maps. bwq creates the controls and group boxes and then calls LoadSettings.
 * LoadSettings first copies the current setting values into the controls and only afterwards
 * subscribes the change handlers, so the initial fill neither writes back nor notifies anything.
 * Each handler stores the new value and then signals QvxApp.MapsManager's render loop with a flag
 * that matches the change. The shader and multisampling handlers instead show a restart notice,
 * and only the first time.
 */
using System;
using System.Collections.Generic;
using BelviVo.Settings;
using Eto.Forms;
using BelviVo.UI.Maps;
using LanraVia.Localization;
using SylaNor.Maps.World;

namespace BelviVo.UI
{
    /// <summary>
    /// Keeps the controls as fields so that LoadSettings and the handlers can reach them after bwq
    /// has built them.
    /// </summary>
    public class RenderMapSettings
    {
        
        CheckBox  chkDebugNoTileupdate, chkDebugRects;
        CheckBox chkDebugLightshader, chkDebugNoLevelChange, chkNoRtreeCheck;
        CheckBox chkQuality;
		CheckBox chkDebugShader150;
		NumericStepper numTextureSize;
		NumericStepper numScaleFactor;
		NumericStepper numTileSegments;
		NumericStepper numMaxJobs;
        NumericStepper numMultipassSamples;

        /// <summary>
        /// Maps the tile resolution labels to integer level offsets stored in LevelOffset.
        /// </summary>
        OptionPicker<int> tileresolutionpicker;

        /// <summary>
        /// Set after the first Shader150 restart notice so that later toggles stay silent.
        /// </summary>
        bool restartmessage1;
		/// <summary>
		/// Set after the first multisampling change so that its restart notice appears only once
		/// per instance.
		/// </summary>
		bool restartmessage2;

		public RenderMapSettings()
		{

		}

		/// <summary>
		/// Returns a form holding the heading, groupMisc, groupMaxJobs and groupDem. It must run
		/// before LoadSettings, which it calls itself, because LoadSettings dereferences every
		/// control field.
		/// </summary>
		public TableLayout bwq()
        {
            // Shared label width so the steppers line up in one column.
            int w = 150;

            // The range 0.1 to 3 in steps of 0.1 gives 30 possible values; OnScaleFactorChanged
            // stores the value as a float.
            numScaleFactor = new NumericStepper() { Increment = .1, MinValue = .1, MaxValue = 3, DecimalPlaces = 1 };
            var slotScale = StandardLayouts.CenterVertical(new object[] { new Label() { Text = AppResources.MapSettingGlobalScalefactor, Width = w }, numScaleFactor });

            numMultipassSamples = new NumericStepper() { Increment = 1, MinValue = 0, MaxValue = 8 };
            var slotSamples = StandardLayouts.CenterVertical(new object[] { new Label() { Text = AppResources.MapSettingMultiSampling, Width = w }, numMultipassSamples });

            tileresolutionpicker = new OptionPicker<int>(AppResources.TextTileResolutionLevel, w, 0, 0);
            tileresolutionpicker.ValueLabels = new List<string>() { AppResources.TextLow, AppResources.TracklogResolutionMed, AppResources.TextNormal, AppResources.TextHigh + " (!)" };
            // Values line up by index with ValueLabels, so choosing the fourth label, High, stores
            // LevelOffset 1, and choosing Low stores -2.
            tileresolutionpicker.Values = new List<int>() { -2, -1, 0, 1 };

			var groupMisc = new GroupBox() { Text = AppResources.MapSettingDebugParameters };
            groupMisc.Content = StandardLayouts.VerticalMargin(tileresolutionpicker, slotScale, slotSamples, 3);

            // Steps of 128 from 128 to 1024 allow eight sizes: 128, 256, and so on up to 1024.
            numTextureSize = new NumericStepper() { Increment = 128, MinValue = 128, MaxValue = 1024 };
            var slot = StandardLayouts.CenterVertical(new object[] { new Label() { Text = AppResources.MapSettingTextureSize, Width = w }, numTextureSize });

            numTileSegments = new NumericStepper() { Increment = 1, MinValue = 4, MaxValue = 32 };
            StandardLayouts.CenterVertical(new object[] { new Label() { Text = "Tile Segments", Width = w }, numTileSegments });

			var groupDebug = new GroupBox() { Text = "Textures" };
			groupDebug.Content = StandardLayouts.VerticalMargin(chkQuality, slot, 3);

            chkDebugRects = new CheckBox() { Text = AppResources.MapSettingDebugRects };
            chkDebugShader150 = new CheckBox() { Text = AppResources.MapSettingShader150 };
            chkDebugNoTileupdate = new CheckBox() { Text = AppResources.MapSettingDebugNotileupdate };
            chkDebugNoLevelChange = new CheckBox() { Text = AppResources.MapSettingDebugNolevelchange };
            chkDebugLightshader = new CheckBox() { Text = AppResources.MapSettingLightShader };
            chkQuality = new CheckBox() { Text = AppResources.MapSettingTextureQualityLinear };
            chkNoRtreeCheck = new CheckBox() { Text = AppResources.MapSettingNoRtreeCheck };
            numMaxJobs = new NumericStepper() { Increment = 1, MinValue = 1, MaxValue = 16 };
            var slotJobs = StandardLayouts.CenterVertical(new object[] { new Label() { Text = AppResources.MapSettingMaxJobs, Width = w }, numMaxJobs });

			var groupMaxJobs = new GroupBox() { Text = AppResources.AppSettingsTileSettings };
            
            groupMaxJobs.Content = StandardLayouts.VerticalMargin(chkDebugNoTileupdate, chkDebugRects, chkDebugNoLevelChange, chkNoRtreeCheck, slotJobs, 3);

            groupMaxJobs.Visible = true;

            // Any change in the DEM group marks the terrain mesh dirty in the render loop.
            var groupDem = QvxApp.Settings.Maps.Dem.GetGroupBox((s, v) => QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.MeshDirty));

			LoadSettings();

     
            var layout = StandardLayouts.GenericForm(new object[] { StandardLayouts.Heading("Render Settings", 0), groupMisc, groupMaxJobs, groupDem });
			return layout;
        }

		/// <summary>
		/// Values are assigned before any handler is attached; subscribing first would make every
		/// assignment rewrite the setting and trigger a render loop notification.
		/// </summary>
		void LoadSettings()
		{
			chkDebugRects.Checked = QvxApp.Settings.Maps.TestDebug.DebugRects;
			chkQuality.Checked = QvxApp.Settings.Maps.TextureQualityLinear;
			numTextureSize.Value = QvxApp.Settings.Maps.TextureSizeOld;
			numScaleFactor.Value = QvxApp.Settings.Maps.UserScaleFactor;
			tileresolutionpicker.SetValue(QvxApp.Settings.Maps.LevelOffset);
			// NumericStepper.Value is a double, so the integer settings are widened here and
			// truncated back with (int) in the handlers.
			numMaxJobs.Value = (double)QvxApp.Settings.Maps.MaxConcurrentTileJobs;
			numMultipassSamples.Value = (double)QvxApp.Settings.Maps.MultipassSamples;
            chkDebugLightshader.Checked = QvxApp.Settings.Maps.TextureLightShader;

            // Inverted: a checked box means automatic tile creation is off.
            chkDebugNoTileupdate.Checked = !QvxApp.Settings.Maps.TestDebug.AutoCreateTiles;
            chkDebugNoLevelChange.Checked = QvxApp.Settings.Maps.TestDebug.NoLevelChange;
            chkNoRtreeCheck.Checked = QvxApp.Settings.Maps.TestDebug.NoRtreeChecks;
			chkDebugShader150.Checked = QvxApp.Settings.Maps.UseShader150;


			// Stores the chosen offset and asks the render loop to recompute which tiles are
			// visible at the new level.
			tileresolutionpicker.OnNewValue += v =>
			{
				QvxApp.Settings.Maps.LevelOffset = v;
				QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.UpdateVisibleTiles);
			};


			chkDebugLightshader.CheckedChanged += (s, v) =>
			{
				// Checked is a nullable bool, so .Value is read directly.
				QvxApp.Settings.Maps.TextureLightShader = chkDebugLightshader.Checked.Value;
				QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.LayerDirty);
			};
            chkDebugShader150.CheckedChanged += OnShader150Changed;
			numTextureSize.ValueChanged += OnTextureSizeChanged;
			numScaleFactor.ValueChanged += OnScaleFactorChanged;
            chkDebugNoTileupdate.CheckedChanged += (s, v) =>
            {
                // The inversion matches LoadSettings. The render loop is notified only when auto
                // creation is switched back on; turning it off sends no update.
                QvxApp.Settings.Maps.TestDebug.AutoCreateTiles = !chkDebugNoTileupdate.Checked.Value;
                if (QvxApp.Settings.Maps.TestDebug.AutoCreateTiles)
                    QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.UpdateVisibleTiles);
            };
            chkDebugNoLevelChange.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.NoLevelChange = chkDebugNoLevelChange.Checked.Value;
                // Visible tiles are refreshed only when level changes are allowed again.
                if (!QvxApp.Settings.Maps.TestDebug.NoLevelChange)
                    QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.UpdateVisibleTiles);

            };
            chkNoRtreeCheck.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.NoRtreeChecks = chkNoRtreeCheck.Checked.Value;
                // Toggling R-tree checks reuses the ScaleFactorChanged flag to prompt the render
                // loop.
                QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.ScaleFactorChanged);
            };

            chkQuality.CheckedChanged += (s, v) => { QvxApp.Settings.Maps.TextureQualityLinear = chkQuality.Checked.Value;
                QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.RedrawAllTiles);
            };

            chkDebugRects.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.DebugRects = chkDebugRects.Checked.Value;

                // With no active map only the setting is stored, and no debug tiles are toggled.
                var mc = QvxApp.MapsManager.Active;
                if (mc != null)
                    mc.ShowDebugTiles(chkDebugRects.Checked.Value);
            };
			
			numMaxJobs.ValueChanged += OnMaxJobsChanged;

            numMultipassSamples.ValueChanged += OnMultipassSamplesChanged;
        }

        /// <summary>
        /// Stores the shader choice without notifying the render loop; the message tells the user
        /// to restart the app for it to apply.
        /// </summary>
        private void OnShader150Changed(object sender, EventArgs e)
        {
            QvxApp.Settings.Maps.UseShader150 = chkDebugShader150.Checked.Value;
            if (!restartmessage1)
            {
                Helper.Message(string.Format(AppResources.PleaseRestartAppSetting, "Shader 2.5/3.3"), MessageBoxType.Information);
				restartmessage1 = true;
            }
        }

        private void OnScaleFactorChanged(object sender, EventArgs e)
        {
			QvxApp.Settings.Maps.UserScaleFactor = (float)numScaleFactor.Value;
			// Both flags are combined with a bitwise OR into one notification.
			QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.ScaleFactorChanged | eRenderLoopFlags.DashSettingsChanged);
        }

        private void OnMaxJobsChanged(object sender, EventArgs e)
        {
            // Every change of the job limit asks the render loop to redraw all tiles.
            QvxApp.Settings.Maps.MaxConcurrentTileJobs = (int)numMaxJobs.Value;
            QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.RedrawAllTiles);
        }

        private void OnTextureSizeChanged(object sender, EventArgs e)
        {
            // The stepper only moves in steps of 128, so the cast to int keeps the size exact.
            QvxApp.Settings.Maps.TextureSizeOld = (int) numTextureSize.Value;
            QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.RedrawAllTiles);
        }

        private void OnMultipassSamplesChanged(object sender, EventArgs e)
        {
            // No render loop notification is sent here; the notice asks the user to restart the
            // app instead.
            QvxApp.Settings.Maps.MultipassSamples = (int)numMultipassSamples.Value;

            if (!restartmessage2)
            {
                Helper.Message(string.Format(AppResources.PleaseRestartAppSetting, AppResources.MapSettingMultiSampling), MessageBoxType.Information);
            }
            restartmessage2 = true;
        }


    }
}

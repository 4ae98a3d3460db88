/*
 * Provides a details tab that edits how one selected map is displayed: render theme, zoom offsets,
 * line, font and icon scaling, draw level, transparency and elevation shading. The constructor
 * only stores CreateContentFunc, so the controls exist once the lazy tab has built its content.
 * Refresh then loads the selected map's settings into the controls and shows only those that apply
 * to that kind of map. Each value-change handler asks the details control to save and raises
 * either a geometry or a draw-order flag. SaveChanges reports that flag through its ref argument,
 * clears it, and writes every control value back into the map and its settings.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Pois;
using LanraVia.Qmv;
using BelviVo.Renderthemes;
using BelviVo.UI.Icons;
using SylaNor.Maps.Dems;
using SylaNor.Maps.Source;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wj;

namespace BelviVo.UI.Xplorer
{
    public class VectorMapStyleControl : LazyTabPage, IDetails
    {
        /// <summary>
        /// Owning details panel; its selection supplies the map, and its Save is called on every
        /// edit.
        /// </summary>
        DetailsControl _details;
        /// <summary>
        /// Map loaded by the last Refresh; null when the first marked item is not a MapItem, which
        /// makes SaveChanges do nothing.
        /// </summary>
        LanraVia.Db.MapItem      _map;
        OptionPicker<string> _renderThemePicker;
        LabelNumericStepper  stepperZoomoffset, 
                             stepperZoomoffsetPois, 
                             stepperLineFactor, 
                             stepperLevel, 
                             stepperFontFactor, 
                             stepperIconFactor;
        LabelCheckbox        chkMapsforgeRenderInternalPois;
        LabelCheckbox        chkQmvRenderAreasWhenOverlay;
        LabelSlider sliderTransparency;
        LabelCheckboxColorpicker transparenceColorPicker;
        GroupBox grpTransparency, grpDem;
        OptionPicker<SylaNor.Maps.Dems.ColorShader.ShaderType> _shaderPicker;

        CircleStepper _demSunAngle;
        LabelSlider _demZFactor;

        StatusButtonEx _renderThemeEdit;
        StatusButtonEx _renderThemeReload;

        /// <summary>
        /// Pending change flags, set by the handlers and cleared by SaveChanges; geometry wins when
        /// both are set.
        /// </summary>
        bool _geometryChanged;
        bool _draworderChanged;

        public VectorMapStyleControl(DetailsControl detailsControl)
        {
            _details = detailsControl;
            Text = AppResources.StylePageTitle;
            _isScrollable = false;

            // Builds the whole layout on first use, so every control field stays null until this
            // runs.
            CreateContentFunc = () => 
            {
                TableLayout tableLayout = new TableLayout()
                {
                    Padding = 6,
                    Spacing = new Size(3, 3)
                };

                // Shared label width and height passed to most labelled controls; the transparency
                // slider uses twice the height.
                int w = 100, h = 60;

                _renderThemePicker = new OptionPicker<string>(AppResources.TextRendertheme, w, 0, 0);
                // The theme export and reload buttons are only created in expert edit mode; later
                // code checks _renderThemeEdit for null before touching either button.
                if (QvxApp.Settings.Maps.QmvExpertEditMode)
                {
                    // Exports the selected theme from the map database to an editable file, after
                    // an OK/Cancel prompt that shows the tooltip and the target path, then opens
                    // the file.
                    _renderThemeEdit = new StatusButtonEx(delegate (object sender, EventArgs ea)
                    {
                            string mf;
                            var dbFn = _map.DataFile(out mf);
                            // No data file for the map means there is nothing to export, so the
                            // click is ignored.
                            if (string.IsNullOrEmpty(dbFn))
                                return;
                            VectorMap vmp = null;
                            try
                            {
                                vmp = new VectorMap(new SQLiteConnectionEx(dbFn, true));
                                var tmp = vmp.GetFilenameForEditingRenderTheme(_renderThemePicker.SelectedItem);
                                if (!Helper.MessageBoxShowOkCancel(_renderThemeEdit.ToolTip + "\n\n" + tmp, null, MessageBoxDefaultButton.OK))
                                    return;
                                // File.Create truncates an existing file, so any earlier edits at
                                // that path are replaced by the exported theme.
                                using (var fs = File.Create(tmp)) 
                                    vmp.ExportRenderTheme(fs, _renderThemePicker.SelectedItem);

                                Helper.OpenUrl(tmp);
                            }
                            finally
                            {
                                // Disposes the map on every exit path, including the early return
                                // when the prompt is cancelled.
                                if (vmp != null)
                                    vmp.Dispose();
                            }
                    })
                    { Image = IconFactory.GetToolbarDynamicIcon(Strings.get(136062), 0, 2), ToolbarGroup = "", ToolTip = AppResources.RenderthemeExportEditTooltip, Allowed = Qjd.QmvrCompiler };
                    // Imports the edited theme file back into the map database under the selected
                    // theme name, then triggers a save so the map is redrawn.
                    _renderThemeReload = new StatusButtonEx(delegate (object sender, EventArgs ea)
                    {
                            string mf;
                            var dbFn = _map.DataFile(out mf);
                            if (string.IsNullOrEmpty(dbFn))
                                return;
                            VectorMap vmp = null;
                            try
                            {
                                vmp = new VectorMap(new SQLiteConnectionEx(dbFn, false));
                                var tmp = vmp.GetFilenameForEditingRenderTheme(_renderThemePicker.SelectedItem);
                                // If the edit file has not been exported yet, the reload silently
                                // does nothing.
                                if (!File.Exists(tmp))
                                    return;
                                using (var fs = File.OpenRead(tmp)) 
                                    vmp.ImportRenderTheme(fs, _renderThemePicker.SelectedItem);

                                // Marks geometry as changed and goes through the picker handler,
                                // which calls Save, so the re-imported theme is applied.
                                _geometryChanged = true;
                                _renderThemePicker_OnNewValue(_renderThemePicker.SelectedItem);
                            }
                            finally
                            {
                                if (vmp != null)
                                    vmp.Dispose();
                            }
                    })
                    { Image = IconFactory.GetToolbarDynamicIcon(Strings.get(1296), 0, 2), ToolbarGroup = "", ToolTip = AppResources.RenderthemeReloadTooltip, Allowed = Qjd.QmvrCompiler };
                }

                string pm_curly = AppResources.VmsPlusMinusLevelShort;
                string pm_normal = AppResources.VmsPlusMinusLevelLong;
                // Zoom offset ranges from -5 to 5 in whole steps, while the POI zoom offset below
                // allows -5 to 15.
                stepperZoomoffset = new LabelNumericStepper(Strings.get(147266), 0, -5, 5, 1, w, h);

                stepperZoomoffsetPois = new LabelNumericStepper(Strings.get(147306), 0, -5, 15, 1, w, h, pm_curly);
                stepperZoomoffsetPois.ToolTip = pm_normal;

                // The three scale factors share a 0.1 to 5.0 range in 0.1 steps; Refresh rounds
                // stored values to one decimal to match.
                stepperLineFactor = new LabelNumericStepper(string.Concat(AppResources.VmsFactorLineWidth, "x"), 0, 0.1, 5.0, 0.1, w, h);

                stepperFontFactor = new LabelNumericStepper(string.Concat(AppResources.VmsFactorFontsize, "x"), 0, 0.1, 5.0, 0.1, w, h);

                stepperIconFactor = new LabelNumericStepper(string.Concat(AppResources.VmsFactorPoisize, "x"), 0, 0.1, 5.0, 0.1, w, h);

                // Draw level uses a wide ±10,000,000 range and is wired to zindex_OnNewValue, so
                // it reports a draw-order change and not a geometry change.
                stepperLevel = new LabelNumericStepper(Strings.TextMapsLevel, 0, -10_000_000, 10_000_000, 1, w, h);

                // Transparency is edited as 0 to 255 and stored as a fraction; for example, 0.5
                // loads as (int)127.5 = 127 and saves back as 127/255 ≈ 0.498.
                sliderTransparency = new LabelSlider(AppResources.TextGeneral, 0, 0, 255, 16, true, false, w, h * 2, LabelSlider.ValueMode.Percent);
                transparenceColorPicker = new LabelCheckboxColorpicker(AppResources.ParameterColor, 0, false);
                grpTransparency = new GroupBox() { Text = AppResources.TextTransparency, Content = StandardLayouts.VerticalMargin(sliderTransparency, transparenceColorPicker) };

                _shaderPicker = new OptionPicker<SylaNor.Maps.Dems.ColorShader.ShaderType>(Strings.VmsHillshade, 100, 0, 0);
                _shaderPicker.Values = SylaNor.Maps.Dems.ColorShader.ShaderList;
                _shaderPicker.OnNewValue += _shaderPicker_OnNewValue;
                _demSunAngle = new CircleStepper(AppResources.VmsSunangle + Strings._907, 0, 100, 70);
                _demSunAngle.ToolTip = AppResources.VmsSunangleTooltip;
                _demSunAngle.OnNewValue += control_OnNewValue;
                // Z-factor slider holds ten times the stored factor; its 0 to 250 range covers
                // factors 0 to 25.
                _demZFactor = new LabelSlider(AppResources.VmsZfactor + Strings._907, 1, 0, 250, 0, false, false, 100, 0, LabelSlider.ValueMode.Percent);
                _demZFactor.OnNewValue += control_OnNewValue;

                grpDem = new GroupBox()
                {
                    Text = Strings.VmsDemTitle,
                    Content = StandardLayouts.VerticalMargin(new object[] { StandardLayouts.CenterVertical(_shaderPicker, new WikiHelpButton(Strings.WikiVectormapDem)), _demZFactor, _demSunAngle })
                };

                // Both checkboxes start hidden; Refresh shows each one only for the map kind it
                // applies to.
                chkQmvRenderAreasWhenOverlay = new LabelCheckbox(Strings.MapRenderAreasWhenOverlay, w, false) { Visible = false };
                chkQmvRenderAreasWhenOverlay.OnNewValue += control_OnNewValue;

                chkMapsforgeRenderInternalPois = new LabelCheckbox(Strings.MapRenderInternalPoi, w, false) { Visible = false };
                chkMapsforgeRenderInternalPois.OnNewValue += control_OnNewValue;

                stepperZoomoffset.OnNewValue += control_OnNewValue;
                stepperZoomoffsetPois.OnNewValue += control_OnNewValue;
                stepperLineFactor.OnNewValue += control_OnNewValue;
                stepperFontFactor.OnNewValue += control_OnNewValue;
                stepperIconFactor.OnNewValue += control_OnNewValue;
                // Only the level stepper uses the draw-order handler; all other controls use the
                // geometry path.
                stepperLevel.OnNewValue += zindex_OnNewValue;
                sliderTransparency.OnNewValue += control_OnNewValue;
                transparenceColorPicker.OnNewValue += control_OnNewValue;
                _renderThemePicker.OnNewValue += _renderThemePicker_OnNewValue;

                // Theme buttons share the picker's row only when expert mode created them.
                if (_renderThemeEdit != null)
                    tableLayout.Rows.Add(StandardLayouts.CenterVertical(_renderThemePicker, _renderThemeEdit.Button, _renderThemeReload.Button));
                else
                    tableLayout.Rows.Add(StandardLayouts.CenterVertical(_renderThemePicker));

                tableLayout.Rows.Add(stepperZoomoffset);
                tableLayout.Rows.Add(stepperZoomoffsetPois);
                tableLayout.Rows.Add(stepperLineFactor);
                tableLayout.Rows.Add(stepperFontFactor);
                tableLayout.Rows.Add(stepperIconFactor);
                tableLayout.Rows.Add(chkMapsforgeRenderInternalPois);
                tableLayout.Rows.Add(chkQmvRenderAreasWhenOverlay);
                tableLayout.Rows.Add(stepperLevel);
                tableLayout.Rows.Add(grpTransparency);
                tableLayout.Rows.Add(grpDem);
                // A trailing null row takes up the remaining space, keeping the rows packed at the
                // top.
                tableLayout.Rows.Add(null);
                return tableLayout;
            };
        }

        /// <summary>
        /// Raises the geometry flag and then goes through the common save path.
        /// </summary>
        private void _shaderPicker_OnNewValue(SylaNor.Maps.Dems.ColorShader.ShaderType obj)
        {
            _geometryChanged = true;
            control_OnNewValue(null);
        }

        void _renderThemePicker_OnNewValue(string obj)
        {
            this.control_OnNewValue(null);
        }

        /// <summary>
        /// Requests a save first and raises the geometry flag afterwards; the flag stays set until
        /// a later SaveChanges reads and clears it.
        /// </summary>
        void control_OnNewValue(Control sender)
        {
            _details.Save(true, true);
            _geometryChanged = true;
        }

        /// <summary>
        /// Handles a category change with the same save-then-flag steps as control_OnNewValue.
        /// </summary>
        void category_OnNewValue(LanraVia.Portal.Category category)
        {
            _details.Save(true, true);
            _geometryChanged = true;
        }

        /// <summary>
        /// Raises the draw-order flag before requesting the save, for level changes.
        /// </summary>
        void zindex_OnNewValue(Control sender)
        {
            _draworderChanged = true;
            _details.Save(true, true);
        }

        /// <summary>
        /// Refresh is called after the base step; Refresh itself does nothing while NeedLazyLoad is
        /// true.
        /// </summary>
        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        List<Command> IDetails.ToolbarCommands
        {
            // Returns a new empty list on each get, so this page adds no toolbar commands.
            get { return new List<Command>(); }
        }

        /// <summary>
        /// Reloads all controls from the first marked map item; safe to call repeatedly as the
        /// selection changes.
        /// </summary>
        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            try
            {
                _map = _details._selection.MarkFirstItem as MapItem;

                // Editing is enabled only when exactly one item is selected, although the values
                // still come from the first marked item.
                foreach (var control in Controls)
                    control.Enabled = _details._selection.IsSingle;

                // Hides every optional control first; the branch for the map kind then shows only
                // its own subset. The level stepper and theme picker are not part of this reset.
                stepperZoomoffset.Visible = false;
                stepperZoomoffsetPois.Visible = false;
                stepperLineFactor.Visible = false;
                stepperFontFactor.Visible = false;
                stepperIconFactor.Visible = false;
                ((Control)chkMapsforgeRenderInternalPois).Visible = false;
                ((Control)chkQmvRenderAreasWhenOverlay).Visible = false;
                grpTransparency.Visible = false;
                transparenceColorPicker.Visible = false;

                if (_renderThemeEdit != null)
                {
                    _renderThemeEdit.Button.Visible = false;
                    _renderThemeReload.Button.Visible = false;
                }
                grpDem.Visible = false;

                if (_map == null)
                    return;

                // Runs the POI manager setup for this map before its settings are read.
                PoiManager.Create(_map, null, null);

                LanraVia.Qmv.VecmapSettings settings = _map.Vecmapsettings;
                string dbFn = _map.DataFile(out string mapfileName);
                // The picker handler is detached while values are loaded, so setting the stored
                // theme does not call Save; it is attached again near the end of Refresh.
                _renderThemePicker.OnNewValue -= _renderThemePicker_OnNewValue;

                // Map kinds are tested in this order: QMV, Mapsforge, POI layer, Telogis, DEM,
                // then everything else, and only the first match applies.
                if (_map.IsQmv)
                {
                    _renderThemePicker.ValueLabels = null;

                    if (File.Exists(dbFn))
                    {
                        using (var vmp = new VectorMap(new SQLiteConnectionEx(dbFn, true)))
                        {
                            // QMV theme names come from the map's own database, which is opened
                            // only long enough to read them.
                            _renderThemePicker.Values = vmp.GetAllRenderThemeNames();
                        }
                        // An empty stored theme defaults to the first theme name, or null when the
                        // database has none.
                        if (string.IsNullOrEmpty(settings.RenderTheme))
                            settings.RenderTheme = _renderThemePicker.Values.FirstOrDefault();
                    }
                    else
                        _renderThemePicker.Values = new List<string>();

                    _renderThemePicker.SetValue(settings.RenderTheme);

                    if (_renderThemeEdit != null)
                    {
                        _renderThemeEdit.Button.Visible = true;
                        _renderThemeReload.Button.Visible = true;
                    }
                    stepperZoomoffset.Visible = true;
                    ((Control)stepperZoomoffsetPois).Visible = true;
                    grpTransparency.Visible = true;
                    stepperLineFactor.Visible = true;
                    stepperFontFactor.Visible = true;
                    stepperIconFactor.Visible = true;
                    ((Control)chkQmvRenderAreasWhenOverlay).Visible = true;
                }
                else
                if (_map.IsMapsforgeMap)
                {
                    // Picker values are the FilesRt entries, shown with the NamesRt labels, so the
                    // stored theme is passed through GetRenderThemeFile to find the entry to
                    // select.
                    _renderThemePicker.ValueLabels = RenderThemeFactory.NamesRt;
                    _renderThemePicker.Values = RenderThemeFactory.FilesRt;

                    if (string.IsNullOrEmpty(settings.RenderTheme))
                        settings.RenderTheme = RenderThemeFactory.DefaultRenderThemeName;
                    _renderThemePicker.SetValue(RenderThemeFactory.GetRenderThemeFile(settings.RenderTheme));

                    grpTransparency.Visible = true;
                    stepperLineFactor.Visible = true;
                    stepperFontFactor.Visible = true;
                    stepperIconFactor.Visible = true;
                    ((Control)chkMapsforgeRenderInternalPois).Visible = true;
                }
                else
                if (_map.IsPoiLayer)
                {
                    _renderThemePicker.ValueLabels = RenderThemeFactory.NamesRt;
                    _renderThemePicker.Values = RenderThemeFactory.FilesRt;

                    if (string.IsNullOrEmpty(settings.RenderTheme))
                        settings.RenderTheme = RenderThemeFactory.DefaultRenderThemeName;
                    _renderThemePicker.SetValue(RenderThemeFactory.GetRenderThemeFile(settings.RenderTheme));

                    stepperZoomoffsetPois.Visible = true;
                    stepperIconFactor.Visible = true;
                }
                else
                if (_map.IsTelogis)
                {
                    stepperZoomoffsetPois.Visible = true;
                    stepperFontFactor.Visible = true;
                }
                else
                if (_map.IsDem)
                {
                    grpTransparency.Visible = true;
                    grpDem.Visible = true;
                    // DEM settings store the shader as an int, and it is cast to the shader enum
                    // here; SaveChanges casts it back.
                    _shaderPicker.SetValue((SylaNor.Maps.Dems.ColorShader.ShaderType)settings.DemShaderType);
                    _demSunAngle.Value = (double)settings.HillShadeSunAngle;
                    // Scales the z-factor by 10 for the integer slider; for example, 1.5 becomes
                    // 15.
                    _demZFactor.Value = (int)(settings.HillShadeZFactor * 10);
                }
                else
                {
                    // Any other map kind gets transparency together with the replacement colour
                    // picker.
                    grpTransparency.Visible = true;
                    transparenceColorPicker.Visible = true;
                }

                // Values are loaded for every control, hidden ones included, so SaveChanges writes
                // them back unchanged.
                stepperZoomoffset.SetValue(settings.ZoomOffset);
                stepperZoomoffsetPois.SetValue(settings.ZoomOffsetPois);
                // The transparency slider is set without firing its event, so loading it does not
                // trigger a save.
                sliderTransparency.SetValueNoEvent((int)(settings.AreaTransparency * 255));
                transparenceColorPicker.SetValues(new List<Tuple<bool, int>>() { new Tuple<bool, int>(settings.DoReplaceColorTransparent, settings.ReplaceColorTransparent) });
                stepperLevel.SetValue(_map.Layer);
                // One-decimal rounding matches the 0.1 step; for example, 1.25 rounds to 1.2 with
                // the default to-even rounding.
                stepperLineFactor.SetValue(Math.Round(settings.LineFactor, 1));
                stepperIconFactor.SetValue(Math.Round(settings.IconFactor, 1));
                stepperFontFactor.SetValue(Math.Round(settings.FontFactor, 1));
                chkMapsforgeRenderInternalPois.SetValue(settings.RenderMapsforgeInternalPois);
                chkQmvRenderAreasWhenOverlay.SetValue(settings.RenderAreasWhenOverlay);

                _renderThemePicker.OnNewValue += _renderThemePicker_OnNewValue;
                // Hides the theme picker when it has no values, such as a QMV map without a data
                // file.
                _renderThemePicker.Visible = _renderThemePicker.HasValues;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the ref argument only when a flag is pending, and leaves it untouched otherwise.
        /// </summary>
        public void SaveChanges(ref WhatsChanging changes)
        {
            if (NeedLazyLoad) return;
            if (_map == null) return;
            // When both flags are set, only Geometry is reported and the draw-order flag stays set
            // for the next call.
            if (_geometryChanged)
            {
                changes = WhatsChanging.Geometry;
                _geometryChanged = false;
            }
            else if (_draworderChanged)
            {
                changes = WhatsChanging.Draworder;
                _draworderChanged = false;
            }

            var settings = _map.Vecmapsettings as VecmapSettings;

            // Every field is written regardless of which controls were visible for this map kind.
            settings.ZoomOffset = (int)stepperZoomoffset.Value;
            settings.ZoomOffsetPois = (int)stepperZoomoffsetPois.Value;
            settings.IconFactor = (float)stepperIconFactor.Value;
            settings.LineFactor = (float)stepperLineFactor.Value;
            settings.FontFactor = (float)stepperFontFactor.Value;
            settings.RenderMapsforgeInternalPois = chkMapsforgeRenderInternalPois.Value.Value;
            settings.RenderAreasWhenOverlay = chkQmvRenderAreasWhenOverlay.Value.Value;
            // Converts the 0 to 255 slider value back to a 0 to 1 fraction; for example, 255 gives
            // 1.0.
            settings.AreaTransparency = (float)(sliderTransparency.Value / 255.0);
            settings.ReplaceColorTransparent = transparenceColorPicker.Value.Item2;
            settings.DoReplaceColorTransparent = transparenceColorPicker.Value.Item1;
            settings.DemShaderType = (int)_shaderPicker.SelectedItem;
            settings.HillShadeSunAngle = (float)_demSunAngle.Value;
            // Undoes the ×10 slider scaling; for example, 15 gives 1.5.
            settings.HillShadeZFactor = _demZFactor.Value / 10f;

            // For Mapsforge and POI layers this stores the picker's selected FilesRt entry, which
            // Refresh resolves again through GetRenderThemeFile.
            settings.RenderTheme = _renderThemePicker.SelectedItem;
            _map.Layer = (int)stepperLevel.Value;
            // Assigns the settings back to the map after all fields are updated.
            _map.Vecmapsettings = settings;
        }
    }
}

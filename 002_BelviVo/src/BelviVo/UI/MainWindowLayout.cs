/*
 * Holds the persisted layout of the main window: its geometry, container sizes, relative splitter
 * positions, what each container shows, the toolbar icon size, the control-panel mode and the
 * center map-or-db choice. Every setting is a plain get/set property, so the values come in and go
 * out through assignment alone. It also builds a settings row that edits ToolbarButtonImageSize
 * and previews the chosen size at once.
 */
using System.Collections.Generic;
namespace BelviVo.UI
{
	public class MainWindowLayout
	{
		private WindowLayout windowlayout;
		/// <summary>
		/// The constructor never sets ContainerSizes or SplitterRelativePositions, so both stay
		/// null until assigned.
		/// </summary>
		private int[] containersizes;
		private double[] splitterpositions;
		private List<ContainerContent> containercontent;
		private int toolbarbuttonimagesize;
		private MultiControlPanelMode multicontrolpanelmode;
		private MainWindowLayoutCenterMapOrDb centermaporDb;
		public WindowLayout MainWindow
		{
			get
			{
				return windowlayout;
			}
			set
			{
				windowlayout = value;
			}
		}
		public int[] ContainerSizes
		{
			get
			{
				return containersizes;
			}
			set
			{
				containersizes = value;
			}
		}
		public double[] SplitterRelativePositions
		{
			get
			{
				return splitterpositions;
			}
			set
			{
				splitterpositions = value;
			}
		}
		public List<ContainerContent> ContainerContent { get => containercontent; set => containercontent = value; }

		public int ToolbarButtonImageSize
		{
			get
			{
				return toolbarbuttonimagesize;
			}
			set
			{
				toolbarbuttonimagesize = value;
			}
		}
		public MultiControlPanelMode MultiControlPanelMode
		{
			get
			{
				return multicontrolpanelmode;
			}
			set
			{
				multicontrolpanelmode = value;
			}
		}

		public MainWindowLayoutCenterMapOrDb CenterMapOrDb
		{
			get
			{
				return centermaporDb;
			}
			set
			{
				centermaporDb = value;
			}
		}

		// Preview/Test the toolbar and controlpanel size settings
		public Eto.Forms.StackLayout GetToolbarWithControlPanelSizeTestButton(int size, int min)
		{
			// The lambda captures this flag, so the restart notice shows only on the first change
			// made through the row built by this call.
			bool restartmessage = false;
			Eto.Forms.Button previewbutton = new Eto.Forms.Button { Size = EtoHelper.ButtomImageSize, Image = Icons.IconFactory.GetToolbarDynamicIcon("settings", (int)Icons.IconSize.Normal) };
			System.Action<object, object> handler =
				(s, v) =>
				{
					// The preview grows with the picked size times the DPI factor, plus 4 pixels;
					// for example, 26 at a factor of 1.5 gives a 43-pixel square button.
					previewbutton.Size = new Eto.Drawing.Size((int)((int)v * EtoHelper.ScreenDpiFactor + 4), (int)((int)v * EtoHelper.ScreenDpiFactor + 4));
					if (!restartmessage)
					{
						Helper.Message(string.Format(LanraVia.Localization.AppResources.PleaseRestartAppSetting, "Toolbar-Size"), Eto.Forms.MessageBoxType.Information);
					}
					restartmessage = true;
				};
			// The picker writes to ToolbarButtonImageSize by property name, and pairs the values
			// with the labels by position, so 16 is small and 32 is extra large.
			var pickerbuttonsize = new BelviVo.Settings.Controls.PickerSettingControl<int>(LanraVia.Localization.AppResources.SizeToolbarButtons, this, nameof(ToolbarButtonImageSize), new List<int> { 16, 20, 26, 32 }, new List<string>() { LanraVia.Localization.AppResources.SizeSmall, LanraVia.Localization.AppResources.SizeNormal, LanraVia.Localization.AppResources.SizeLarge, LanraVia.Localization.AppResources.SizeExtraLarge }, 0, size, min, handler, false);

			var result = StandardLayouts.CenterVertical(pickerbuttonsize, previewbutton, new Eto.Drawing.Padding(0), Eto.Drawing.Colors.GreenYellow);
			// The row's height is fixed at 36 whatever the picked size.
			result.Height = 36;
			return result;
		}

		public MainWindowLayout()
		{
			// By default the window is visible at the origin, 1280 by 800, with no container
			// content and 20-pixel toolbar icons.
			var window = new WindowLayout();
			window.Visible = true;
			window.Left = 0;
			window.Top = 0;
			window.Width = 1280;
			window.Height = 800;
			this.windowlayout = window;
			this.containercontent = new List<ContainerContent>();
			this.toolbarbuttonimagesize = 20;
		}
	}
}

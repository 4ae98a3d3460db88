using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI
{
	public partial class MainWindow
	{
		/// <summary>
		/// Builds the window from the saved layout; the panels are filled once it has loaded.
		/// </summary>
		public MainWindow()
		{
			UpdateTitle();
			CreateGui();
			ApplyToolbarSettings();

			LoadComplete += OnLoaded;
			Closing += MainForm_Closing;
		}

		/// <summary>
		/// The map control of the active map window.
		/// </summary>
		public IMapControlQvm3 Map => QvxApp.MapsManager.Active?._mapControlQvm3;

		/// <summary>
		/// The status bar at the foot of the window.
		/// </summary>
		public Control StatusBar => _mainStatusbar;

		/// <summary>
		/// Shows the edition and version after a change of licence in the status bar and the
		/// title.
		/// </summary>
		public void UpdateStatusVersion()
		{
			_statusOffline.Text = Wj.HjB.Info;
			UpdateTitle();
		}
	}
}

using Eto.Forms;

namespace BelviVo
{
    public partial class QvxApp
    {
        /// <summary>
        /// The status bar of the main window.
        /// </summary>
        public static Control StatusBar => MainWindow?.StatusBar;
    }
}

/*
 * Shows a static splash window holding a logo, a status label and a version line, lets startup
 * code update the label, and closes the window either at once or after a delay. Show must run
 * first, because Status does nothing until the label exists and both close methods do nothing
 * without a window.
 */
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.UI.Dialogs;

namespace BelviVo
{
    public class SplashScreen
    {
        static SplashWindow _window;
        static Eto.Forms.Label _label;
        private static System.Threading.Timer _closeTimer;

        public static void Show(object o)
        {
            // add label

            _label = new Label() { Text = "Please wait..." };

            _window = new SplashWindow(create_window_content(), 360,250);
            _window.Show();            
            Helper.WaitForIdle();
        }

        private static Control create_window_content()
        {
            // create logo
            var c = new TableLayout();
            var b = IconFactory.GetToolbarIcon(QvxApp.ActualVersion.fix_qv());

            var stack = StandardLayouts.CenterVertical(_label, null, new Label() { Text = HelperAssemblies.AssemblyVersionString });


            var l = new ImageView() { Image = b};
            c.Rows.Add(l);

            // add version info
            c.Padding = 6;
            c.Rows.Add(new TableRow(new TableCell[] { stack }));
            return c;
        }

        public static void Status(object status)
        {
            if (_label == null)
                return;

            // The argument is cast, so any non-string status throws here.
            _label.Text = (string)status;
            Helper.WaitForIdle();
        }

        public static void Close()
        {
            if (_window == null)
                return;

            _window.Close();
            _window = null;
        }

        public static void CloseDelayed(int milliseconds)
        {
            if (_window == null)
                return;

            Status("Loading Plugins...");

            // The due time is the delay and a period of -1 disables repeats, so the callback fires
            // once; the static field keeps the timer referenced until then.
            _closeTimer = new System.Threading.Timer(_close, null, milliseconds, -1);
        }

        private static void _close(object state)
        {
            // Timer callbacks run on a thread-pool thread, so the close is marshalled onto the UI
            // thread.
            Application.Instance.Invoke(SplashScreen.Close);
        }
    }
}

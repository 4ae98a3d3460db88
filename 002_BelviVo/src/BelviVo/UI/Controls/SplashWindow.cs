using Eto.Forms;
using Eto.Drawing;

using LanraVia;

namespace BelviVo.UI.Controls
{
    /// <summary>
    /// Show a small window at the top left of the screen with a message.
    /// The closing happens externally only.
    /// </summary>
    public partial class SplashWindow : Form
    {
        public SplashWindow()
        {
            // No border means no close box, so the window can only be closed from outside.
            WindowStyle = WindowStyle.None;
            BackgroundColor = Colors.LightGrey;
            Resizable = false;

            // content
            Content = new Panel
                {
                    Content = new Label(),
                };

            // size and location
            ShowInTaskbar = false;
            Width = 300;
            Height = 30;
            // The top left of the working area rather than of the full screen keeps the window
            // clear of docked bars; Point.Round converts the float point to whole pixels.
            Location = Point.Round(EtoHelper.MainScreen.WorkingArea.TopLeft);
        }
    }
}

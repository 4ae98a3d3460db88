using Eto.Forms;

namespace BelviVo.UI.Controls
{
    public partial class SplashWindow
    {
        /// <summary>
        /// A splash window of the given size showing content.
        /// </summary>
        public SplashWindow(Control content, int width, int height) : this()
        {
            Content = content;
            Width = width;
            Height = height;
        }
    }
}

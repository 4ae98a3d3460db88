using Eto.Drawing;
using Eto.Forms;

namespace LanraVia.Geo
{
    /// <summary>
    /// A button that shows an image.
    /// </summary>
    public class ButtonPlus : Button
    {
        public ButtonPlus(Image image)
        {
            Image = image;
        }
    }
}

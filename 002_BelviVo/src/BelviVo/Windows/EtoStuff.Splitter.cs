using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Eto.Wpf.Forms.Controls;

namespace BelviVo.Windows
{
    public partial class EtoStuff
    {
        /// <summary>
        /// The splitter bar is drawn transparent, like the button frames, so only the panes show.
        /// </summary>
        private static void StyleSplitter(SplitterHandler handler)
        {
            foreach (GridSplitter splitter in handler.Control.Children.OfType<GridSplitter>())
                splitter.Background = new SolidColorBrush(Colors.Transparent);
        }
    }
}

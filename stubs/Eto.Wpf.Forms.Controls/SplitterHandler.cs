// Stand-in for SplitterHandler of Eto.Platform.Wpf: the WPF grid behind an Eto splitter.
using swc = System.Windows.Controls;

namespace Eto.Wpf.Forms.Controls
{
    public class SplitterHandler : WidgetHandler<swc.Grid, Eto.Forms.Splitter>
    {
        protected override swc.Grid CreateControl() => new swc.Grid();
    }
}

// Stand-in for ContextMenuHandler of Eto.Platform.Wpf: the WPF context menu behind an Eto context
// menu.
using swc = System.Windows.Controls;

namespace Eto.Wpf.Forms.Menu
{
    public class ContextMenuHandler : WidgetHandler<swc.ContextMenu, Eto.Forms.ContextMenu>
    {
        protected override swc.ContextMenu CreateControl() => new swc.ContextMenu();
    }
}

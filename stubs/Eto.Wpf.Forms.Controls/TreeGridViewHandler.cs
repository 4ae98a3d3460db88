// Stand-in for TreeGridViewHandler of Eto.Platform.Wpf: the WPF data grid behind an Eto tree grid
// view. It finds no cell at a point.
using Eto.Drawing;
using swc = System.Windows.Controls;

namespace Eto.Wpf.Forms.Controls
{
    public class TreeGridViewHandler : WidgetHandler<swc.DataGrid, Eto.Forms.TreeGridView>
    {
        protected override swc.DataGrid CreateControl() => new swc.DataGrid();

        public object GetCellAt(PointF location, out int column)
        {
            column = -1;
            return null;
        }
    }
}

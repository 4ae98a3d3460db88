// Stand-in for GridViewHandler of Eto.Platform.Wpf: the WPF data grid behind an Eto grid view.
// It finds no cell at a point.
using Eto.Drawing;
using swc = System.Windows.Controls;

namespace Eto.Wpf.Forms.Controls
{
    public class GridViewHandler : WidgetHandler<swc.DataGrid, Eto.Forms.GridView>
    {
        protected override swc.DataGrid CreateControl() => new swc.DataGrid();

        public object GetCellAt(PointF location, out int column, out int row)
        {
            column = -1;
            row = -1;
            return null;
        }
    }
}

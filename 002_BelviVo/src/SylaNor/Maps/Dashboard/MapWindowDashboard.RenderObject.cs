using LanraVia.Db;
using OpenTK;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Dashboard
{
    public partial class MapWindowDashboard
    {
        void IRenderObject.Resize(Vector3 size) => Size = size;

        /// <summary>
        /// Shows the position of the mark in the current GPS panel.
        /// </summary>
        public void GpsPosSetTo(IMarkEx mark)
        {
            if (mark?.Mark is IMarkPoint point)
                SetData(DashElement.NaviCurrent, point.Coordinate);
        }
    }
}

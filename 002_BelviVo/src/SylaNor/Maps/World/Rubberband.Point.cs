using LanraVia.Db;
using LanraVia.Geo;

namespace SylaNor.Maps.World
{
    public partial class Rubberband
    {
        /// <summary>
        /// Shows the band from a point that is being moved or inserted to the cursor.
        /// </summary>
        public void Tyw(IMarkEx point, bool recalc, Coordinate cursor)
        {
            var position = (point?.Mark as IMarkPoint)?.Coordinate;
            if (position == null)
                return;
            SetVertex(_color, position.Clone(), position.Clone(), DrawingEntityType.Line);
            if (cursor != null)
                ApplyChange(cursor, WhatsChanging.Position);
        }
    }
}

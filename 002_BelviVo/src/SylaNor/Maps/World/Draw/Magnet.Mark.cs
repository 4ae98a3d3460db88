using LanraVia.Db;

namespace SylaNor.Maps.World.Draw
{
    public partial class Magnet
    {
        /// <summary>
        /// The mark shows where the cursor snaps to.
        /// </summary>
        public Magnet(WaypointEx highlightMark)
        {
            _highlightMark = highlightMark;
        }
    }
}

using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A calibration point of a map shown in the map: a waypoint named "Cal n", n counting the
    /// points of the map's calibration that have a map position, from 0.
    /// </summary>
    public class CalpointEx : IMarkEx
    {
        public CalpointEx(Waypoint a_mark, IMarkEx a_parentMap)
        {
            Mark = a_mark;
            ParentMap = a_parentMap;
        }

        public Waypoint Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Waypoint)value; }
        public IMarkEx ParentMap { get; }
        public ViewModel Viewmodel { get => ParentMap?.Viewmodel; set { } }
        public eDatatypes Datatype => eDatatypes.Waypoint;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        /// <summary>
        /// The number of the point among the calibration points with a map position; -1 for none.
        /// </summary>
        public int Number => int.TryParse(Mark?.Name?.Split(' ').Last(), out int number) ? number : -1;

        /// <summary>
        /// Removes the point from the calibration of its map and saves the map.
        /// </summary>
        public void DeletePoint()
        {
            var map = ParentMap?.Mark as MapItem;
            var cal = map?.Calibration;
            var points = cal?.CalibrationPoints.Where(p => p.MapPoint.IsOk).ToList();
            if (points == null || Number < 0 || Number >= points.Count)
                return;
            cal.CalibrationPoints.Remove(points[Number]);
            map.Calibration = cal;
            ParentMap.Save(false).Wait();
        }

        /// <summary>
        /// The point is saved with its map.
        /// </summary>
        public Task Save(bool a_full)
        {
            return ParentMap?.Save(false) ?? Task.CompletedTask;
        }
    }
}

using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a route; it is saved with its route.
    /// </summary>
    public class RouteWaypointEx : IMarkPointEx
    {
        public RouteWaypointEx(RouteWaypoint a_mark, RouteEx a_parent)
        {
            Mark = a_mark;
            Parent = a_parent;
        }

        public RouteWaypoint Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (RouteWaypoint)value; }
        public RouteEx Parent { get; }
        public ViewModel Viewmodel { get => Parent?.Viewmodel; set { } }
        public eDatatypes Datatype => eDatatypes.RoutePoint;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        public Task Save(bool a_full)
        {
            return Parent?.Save(true) ?? Task.CompletedTask;
        }
    }
}

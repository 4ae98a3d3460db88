using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a track; it is saved with its track.
    /// </summary>
    public class TrackpointEx : IMarkPointEx
    {
        public TrackpointEx(Trackpoint a_mark, TrackEx a_parent)
        {
            Mark = a_mark;
            Parent = a_parent;
        }

        public Trackpoint Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Trackpoint)value; }
        public TrackEx Parent { get; }
        public ViewModel Viewmodel { get => Parent?.Viewmodel; set { } }
        public eDatatypes Datatype => eDatatypes.TrackPoint;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        public Task Save(bool a_full)
        {
            return Parent?.Save(true) ?? Task.CompletedTask;
        }
    }
}

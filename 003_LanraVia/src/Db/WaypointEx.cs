using System;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    public class WaypointEx : IMarkEx
    {
        public WaypointEx(Waypoint a_mark, ViewModel a_viewmodel = null)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        /// <summary>
        /// A waypoint that shows a point of interest.
        /// </summary>
        public WaypointEx(PoiMark a_poi, ViewModel a_viewmodel)
            : this(a_poi.ToWp, a_viewmodel)
        {
            ID = a_poi.OriginalId;
        }

        public Waypoint Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Waypoint)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => Mark != null && Mark.IsSharedLocation ? eDatatypes.SharedLocations : eDatatypes.Waypoint;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }
        /// <summary>
        /// The id of the point of interest the waypoint shows, 0 if none.
        /// </summary>
        public long ID { get; set; }
        public ITourPlanner TourPlanner { get; set; }
        public MoreData MoreData { get; set; }
        /// <summary>
        /// The legend (file or page) shown for the waypoint.
        /// </summary>
        public string LegendFile { get; set; }
        /// <summary>
        /// The track of a shared location, while it is downloaded.
        /// </summary>
        public TrackEx SharedLocationTrackEx { get; set; }
        /// <summary>
        /// The label of a shared location, as GetSharedLabel made it last.
        /// </summary>
        public string SharedLabel { get; private set; }

        /// <summary>
        /// The label of a shared location: its name and how many minutes ago its position was
        /// taken.
        /// </summary>
        public string GetSharedLabel(object a_server)
        {
            string label = Mark.Name;
            if (Mark.Datetime != default(DateTime))
                label += " (" + (int)(DateTime.UtcNow - Mark.Datetime.ToUniversalTime()).TotalMinutes + " min)";
            SharedLabel = label;
            return label;
        }

        public Task Save(bool a_full)
        {
            Viewmodel?.SaveMark(Mark);
            return Task.CompletedTask;
        }
    }
}

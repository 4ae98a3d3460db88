using System;
using System.Threading.Tasks;
using LanraVia.Geo;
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

        /// <summary>
        /// The way from the other mark to this point: along the track (distance and time) when it
        /// is a point of the same track, else straight (distance and course). Empty without one.
        /// </summary>
        public string PointDistInfo(IMarkEx a_other)
        {
            if (a_other is TrackpointEx other && other.Parent == Parent && Parent != null)
            {
                var points = Parent.Points;
                int from = points.IndexOf(other.Mark), to = points.IndexOf(Mark);
                if (from >= 0 && to >= 0)
                {
                    double meters = 0;
                    for (int i = Math.Min(from, to) + 1; i <= Math.Max(from, to); i++)
                        meters += Calculations.CalcDistanceMeter(points[i - 1].Coordinate, points[i].Coordinate);
                    return Units.ToStringDist(meters) + " " + Units.ToStringDuration((Mark.Datetime - other.Mark.Datetime).Duration());
                }
            }
            var coordinate = a_other?.Coordinate();
            if (!Coordinate.IsCoordinateOk(coordinate))
                return "";
            return new MarkVector(coordinate, Mark.Coordinate).Info;
        }

        public Task Save(bool a_full)
        {
            return Parent?.Save(true) ?? Task.CompletedTask;
        }
    }
}

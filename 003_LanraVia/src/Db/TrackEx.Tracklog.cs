using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial class TrackEx
    {
        /// <summary>
        /// Adds a position of the GPS at the end: a_firstOfSegment starts a new segment; a
        /// position closer than a_resolution meters to the last point is left out. With a_save
        /// the point is written into the track's database. The new point, or null when it was
        /// left out.
        /// </summary>
        public Trackpoint AppendPoint(Coordinate a_location, bool a_firstOfSegment, int a_resolution, bool a_save, ReportProgressDelegate a_progress)
        {
            if (!Coordinate.IsCoordinateOk(a_location))
                return null;
            SyncPointsFromTrack();
            var last = Points.LastOrDefault();
            if (last != null && !a_firstOfSegment && Calculations.CalcDistanceMeter(last.Coordinate, a_location) < a_resolution)
                return null;
            var point = new Trackpoint
            {
                Lat = a_location.Latitude,
                Lon = a_location.Longitude,
                Alt = a_location.Altitude,
                Speed = a_location.Speed,
                Course = a_location.Course,
                Datetime = a_location.Datetime,
                Fp = a_firstOfSegment && last != null,
                IdParent = Mark.Id,
                Pos = Points.Count + 1,
            };
            Points.Add(point);
            PointsChanged();
            if (a_save && Viewmodel != null && Mark.Id != 0)
            {
                Viewmodel.SaveMark(point);
                Mark.CountPoints = Points.Count;
                Viewmodel.SaveMark(Mark);
            }
            a_progress?.Invoke(Mark.Name, eReportStatus.Progress, 0);
            return point;
        }
    }
}

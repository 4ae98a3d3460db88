using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A track with its points. The points are read from the database on first use.
    /// </summary>
    public partial class TrackEx : IMarkWithPointsEx
    {
        private List<Trackpoint> _points;

        public TrackEx(Track a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public Track Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Track)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Track;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }
        public ITourPlanner TourPlanner { get; set; }
        public MoreData MoreData { get; set; }

        /// <summary>
        /// The points in their order; Fp marks the first point of each further segment.
        /// </summary>
        public List<Trackpoint> Points
        {
            get
            {
                if (_points == null)
                    _points = Viewmodel != null && Mark.Id != 0 ? Viewmodel.GetChildren<Trackpoint>(Mark.Id) : new List<Trackpoint>();
                return _points;
            }
        }

        public bool AddPoint(IMarkPoint a_point, int a_index)
        {
            if (!(a_point is Trackpoint point))
                return false;
            InsertPoint(point, a_index);
            return true;
        }

        public void InsertPoint(Trackpoint a_point, int a_index)
        {
            SyncPointsFromTrack();
            if (a_index < 0 || a_index >= Points.Count)
                Points.Add(a_point);
            else
                Points.Insert(a_index, a_point);
            PointsChanged();
        }

        public void ClearPoints()
        {
            _points = new List<Trackpoint>();
            PointsChanged();
        }

        public int CountPoints()
        {
            SyncPointsFromTrack();
            return Points.Count;
        }

        /// <summary>
        /// Writes the track; a full save writes its points and their count too, and so does any
        /// save once the points were read (they may have been changed, as a cut or join does).
        /// </summary>
        public Task Save(bool a_full)
        {
            if (Viewmodel == null)
                return Task.CompletedTask;
            a_full |= _points != null || _track != null;
            if (a_full)
            {
                SyncPointsFromTrack();
                Mark.CountPoints = Points.Count;
                if (Points.Count > 0 && Mark.Datetime == default)
                    Mark.Datetime = Points.First().Datetime;
            }
            Viewmodel.SaveMark(Mark);
            if (a_full)
                Viewmodel.SaveChildren(Mark.Id, Points);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Drops the segments after the points were changed.
        /// </summary>
        public void ClearSegments()
        {
            PointsChanged();
        }

        /// <summary>
        /// Takes the points back from the segments, which the map tools edit.
        /// </summary>
        partial void SyncPointsFromTrack();

        /// <summary>
        /// Drops what was made from the points (the segments).
        /// </summary>
        partial void PointsChanged();
    }
}

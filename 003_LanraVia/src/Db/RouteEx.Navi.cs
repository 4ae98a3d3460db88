using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Navi;

namespace LanraVia.Db
{
    public partial class RouteEx
    {
        private INavi _navi;
        private Segments _alternatives;

        /// <summary>
        /// The routing of the route (made on first use for the route and its points).
        /// </summary>
        public INavi Navi => _navi ??= PlatformDependant.CreateQmrNavi(Mark, RWPs);

        /// <summary>
        /// Other ways the routing found.
        /// </summary>
        public Segments TrackAlternatives => _alternatives;

        public bool HasAlternatives => _alternatives != null && _alternatives.Count > 0;

        /// <summary>
        /// Calculates the way through the stations (a_full), or through all points; the way, its
        /// directions and the summary go into the route.
        /// </summary>
        public async Task<NaviStatus> CalculateAsync(ReportProgressDelegate a_progress, bool a_full)
        {
            var done = new TaskCompletionSource<NaviStatus>();
            Navi.StatusAction = s =>
            {
                if (s.IsBusy)
                    a_progress?.Invoke(s.ResultSummary, eReportStatus.Progress, 0);
                else
                    done.TrySetResult(s);
            };
            Navi.CalcRoute(a_full ? JustStations() : RWPs, Profile);
            var status = await done.Task;
            if (status.ResultOk)
            {
                Mark.Navitrack = ((Segment)Navi.ResultTrack)?.OfType<IMarkPoint>().Select(p => new Trackpoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt }).ToList();
                Mark.Summary = status.ResultSummary;
                Mark.LengthMeters = status.LengthMeters;
                Mark.DurationSeconds = status.DurationSeconds;
                if (Navi.ResultDirectons != null)
                    RWPs = Navi.ResultDirectons;
                NeedRecalc = false;
            }
            return status;
        }

        /// <summary>
        /// Takes the alternative way with the index as the way of the route; the way it had
        /// becomes an alternative.
        /// </summary>
        public void SetAlternativeRoute(int a_index)
        {
            if (!HasAlternatives || a_index < 0 || a_index >= _alternatives.Count)
                return;
            var chosen = _alternatives[a_index];
            _alternatives[a_index] = Track.First();
            Mark.Navitrack = chosen.OfType<IMarkPoint>().Select(p => new Trackpoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt }).ToList();
            PointsChanged();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

namespace BelviVo.UI.Routing
{
    public partial class RouteWpsControl
    {
        /// <summary>
        /// Orders the stations between start and destination so that each is followed by the
        /// nearest one not visited yet. The shape points belong to the old order and are left
        /// out; the route is calculated again from the stations.
        /// </summary>
        private void OptimizeRoute(ReportProgressControl status)
        {
            if (!QvxApp.ActualVersion.y1hd(Wj.Qjd.RouteOptimization))
                return;
            var rte = _selection?[0] as RouteEx;
            if (rte == null)
                return;
            var stations = rte.JustStations();
            if (stations.Count < 4)
                return;

            var open = stations.GetRange(1, stations.Count - 2);
            var ordered = new List<RouteWaypoint> { stations[0] };
            while (open.Count > 0)
            {
                var last = ordered[ordered.Count - 1].Coordinate;
                var next = open.OrderBy(s => last.CalcDistanceMeter(s.Coordinate)).First();
                ordered.Add(next);
                open.Remove(next);
            }
            ordered.Add(stations[stations.Count - 1]);
            for (int i = 0; i < ordered.Count; i++)
                ordered[i].Pos = i + 1;

            rte.RWPs = ordered;
            status.ReportProgress(AppResources.RouteOptimize, eReportStatus.Info);
            UpdateCollection();
            OnPointsChanged();
        }
    }
}

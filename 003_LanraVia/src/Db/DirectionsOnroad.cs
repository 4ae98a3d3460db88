using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Navi;

namespace LanraVia.Db
{
    /// <summary>
    /// Guidance on the road: the position is put on the nearest point of the route's way; the
    /// next direction ahead of it, the distance to it and to the destination go into the status.
    /// Farther than LostMeters from the way, the route is lost.
    /// </summary>
    public class DirectionsOnroad : IDirections
    {
        public const double LostMeters = 50;
        public const double ArrivedMeters = 20;

        private readonly Segment _way;
        private readonly double[] _meters;
        private readonly List<RouteWaypoint> _directions;
        private readonly double[] _directionMeters;
        private readonly NaviStatus _status;

        /// <summary>
        /// a_track: the way of the route (a Segment of points).
        /// </summary>
        public DirectionsOnroad(object a_track, List<RouteWaypoint> a_directions, NaviStatus a_status)
        {
            _way = new Segment((a_track as IEnumerable<IMarkPoint>) ?? new List<IMarkPoint>());
            _meters = new double[_way.Count];
            for (int i = 1; i < _way.Count; i++)
                _meters[i] = _meters[i - 1] + Calculations.CalcDistanceMeter(_way[i - 1].Coordinate, _way[i].Coordinate);
            _directions = a_directions ?? new List<RouteWaypoint>();
            _directionMeters = _directions.Select(d => _way.Count == 0 ? 0 : _meters[_way.ClosestPoint(d.Coordinate, out _)]).ToArray();
            _status = a_status;
        }

        public void NewLocation(Coordinate a_location)
        {
            if (_way.Count == 0 || !Coordinate.IsCoordinateOk(a_location))
                return;
            int index = _way.ClosestPoint(a_location, out double off);
            _status.LostRoute = off > LostMeters;
            if (_status.LostRoute)
            {
                _status.LostBackDist = off;
                _status.LostBackCourse = (int)Calculations.CalcCourse(a_location, _way[index].Coordinate);
                _status.Symbol = eManeuver.LostRoute;
                return;
            }
            double here = _meters[index];
            double left = _meters[_meters.Length - 1] - here;
            _status.Arrived = left < ArrivedMeters;
            _status.DestDistanceText = Units.ToStringDist(left);
            int next = Array.FindIndex(_directionMeters, m => m > here);
            if (next < 0)
            {
                _status.Symbol = eManeuver.ArriveNoOptions;
                _status.NextDistMeter = left;
                _status.NextDirectionText = null;
                return;
            }
            var direction = _directions[next];
            _status.Symbol = direction.ManeuverType;
            _status.NextDistMeter = _directionMeters[next] - here;
            _status.NextDirectionText = direction.Name;
            _status.NextInfo2 = direction.Info;
            _status.NextBearingDegree = (int)Calculations.CalcCourse(a_location, direction.Coordinate);
        }
    }
}

using System;
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;

namespace LanraVia.Db
{
    /// <summary>
    /// The offline routing on the program's routing files (.qmr). Neither the routing engine nor
    /// the file format is here: a calculation ends at once with a NotSupportedException as its
    /// error, which the route's callers show as a warning.
    /// </summary>
    public static class HelperItinero
    {
        public static INavi CreateItineroNavi(object a_route, List<RouteWaypoint> a_directions)
        {
            return new ItineroNavi();
        }

        class ItineroNavi : INavi
        {
            public NaviStatus Status { get; private set; } = new NaviStatus();

            public Action<NaviStatus> StatusAction { get; set; }

            public List<RouteWaypoint> ResultDirectons { get; set; }

            public Segment ResultTrack { get; set; }

            public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
            {
                var error = new NotSupportedException("Offline routing (.qmr) is not supported");
                Status = new NaviStatus { ResultOk = false, Error = error, ResultSummary = error.Message };
                StatusAction?.Invoke(Status);
            }

            public NaviStatus ProcessNewLocation(Coordinate location)
            {
                return Status;
            }

            public List<Profile> GetSupportedProfiles()
            {
                return new List<Profile>();
            }

            public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
            {
                return new List<MoreOptionFlags>();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    /// <summary>
    /// A routing engine: calculates the route through the stations for a profile and guides along
    /// it from new locations.
    /// </summary>
    public interface INavi
    {
        /// <summary>
        /// The state of the last calculation and of the guidance.
        /// </summary>
        NaviStatus Status { get; }

        /// <summary>
        /// Told each time the status changes (a calculation starts, ends or fails).
        /// </summary>
        Action<NaviStatus> StatusAction { get; set; }

        /// <summary>
        /// The calculated route as directions: stations and manoeuvres.
        /// </summary>
        List<RouteWaypoint> ResultDirectons { get; set; }

        /// <summary>
        /// The calculated route as a track.
        /// </summary>
        Segment ResultTrack { get; set; }

        /// <summary>
        /// Starts the calculation; the result arrives through StatusAction.
        /// </summary>
        void CalcRoute(List<RouteWaypoint> rwps, Profile profile);

        NaviStatus ProcessNewLocation(Coordinate location);

        List<Profile> GetSupportedProfiles();

        List<MoreOptionFlags> GetSupportedOptions(Profile profile);
    }
}

using System;
using System.Collections.Generic;

namespace LanraVia.Navi
{
    /// <summary>
    /// State of a route calculation and of the guidance along it: the result, the next
    /// instruction and what to say, and whether the route was lost.
    /// </summary>
    public class NaviStatus
    {
        public bool IsBusy { get; set; }

        public bool ResultOk { get; set; }

        public string ResultSummary { get; set; }

        /// <summary>
        /// One summary for each route the engine found (the first is the route itself, the
        /// others its alternatives); null when the engine offers no alternatives.
        /// </summary>
        public List<string> ResultSummaries { get; set; }

        public Exception Error { get; set; }

        public bool IsError => Error != null;

        public double LengthMeters { get; set; }

        public double DurationSeconds { get; set; }

        public int CountPoints { get; set; }

        public string NextDirectionText { get; set; }

        public string NextInfo2 { get; set; }

        public string NextInfo3 { get; set; }

        public int NextBearingDegree { get; set; }

        /// <summary>
        /// The index of the track point the guidance heads for next.
        /// </summary>
        public int NextTrpIndex { get; set; }

        public double NextDistMeter { get; set; }

        public int NextSeconds { get; set; }

        public eManeuver Symbol { get; set; }

        public string DestArrivalText { get; set; }

        public string DestDistanceText { get; set; }

        public bool Arrived { get; set; }

        public bool LostRoute { get; set; }

        /// <summary>
        /// Course and distance back to the route when it was lost.
        /// </summary>
        public int LostBackCourse { get; set; }

        public double LostBackDist { get; set; }

        public bool OffroadNavi { get; set; }

        /// <summary>
        /// Width (m) of the area the map zooms to while navigating.
        /// </summary>
        public int AutozoomAreaWidth { get; set; }

        /// <summary>
        /// The text to speak.
        /// </summary>
        public string Blabla { get; set; }

        public bool SayitNow { get; set; }

        public bool DontTalk { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Db.Statistic
{
    /// <summary>
    /// The extremes and sums of the points of a track or route. A minimum of 0 means "none yet".
    /// </summary>
    public class Statistics
    {
        public double SpeedMax { get; set; }
        public double SpeedMin { get; set; }
        public double SpeedAvg { get; set; }
        public double SpeedAvgMoving { get; set; }
        public int AltMax { get; set; }
        public int AltMin { get; set; }
        public double AltSumUp { get; set; }
        public double AltSumDown { get; set; }
        public int HeartbeatsMax { get; set; }
        public int HeartbeatsMin { get; set; }
        public int HeartbeatsAvg { get; set; }
        public int StepsMax { get; set; }
        public int StepsMin { get; set; }
        public int StepsAvg { get; set; }
        public double TimeMoving { get; set; }
        public double TimePaused { get; set; }
        public double Area { get; set; }
        /// <summary>
        /// The sport of an activity (from the device that recorded it).
        /// </summary>
        public string Sport { get; set; }

        /// <summary>
        /// The labels of the statistic values a track label can show.
        /// </summary>
        public static Dictionary<EnumsConsts.eStatisticFlags, string> TrackStatFlagsLabels => Enum.GetValues<EnumsConsts.eStatisticFlags>().ToDictionary(f => f, f => f.ToString());

        /// <summary>
        /// A route has no time, so its labels lack the duration.
        /// </summary>
        public static Dictionary<EnumsConsts.eStatisticFlags, string> RouteStatFlagsLabels => TrackStatFlagsLabels.Where(kv => kv.Key != EnumsConsts.eStatisticFlags.Duration).ToDictionary(kv => kv.Key, kv => kv.Value);

        public Statistics Clone()
        {
            return (Statistics)MemberwiseClone();
        }

        /// <summary>
        /// Joins the statistic of another part: extremes are combined, sums and times added,
        /// averages weighted by the moving times.
        /// </summary>
        public void Join(Statistics a_other)
        {
            if (a_other == null)
                return;
            double moving = TimeMoving + a_other.TimeMoving;
            if (moving > 0)
            {
                SpeedAvgMoving = (SpeedAvgMoving * TimeMoving + a_other.SpeedAvgMoving * a_other.TimeMoving) / moving;
                HeartbeatsAvg = (int)((HeartbeatsAvg * TimeMoving + a_other.HeartbeatsAvg * a_other.TimeMoving) / moving);
                StepsAvg = (int)((StepsAvg * TimeMoving + a_other.StepsAvg * a_other.TimeMoving) / moving);
            }
            double all = moving + TimePaused + a_other.TimePaused;
            if (all > 0)
                SpeedAvg = (SpeedAvg * (TimeMoving + TimePaused) + a_other.SpeedAvg * (a_other.TimeMoving + a_other.TimePaused)) / all;
            SpeedMax = Math.Max(SpeedMax, a_other.SpeedMax);
            SpeedMin = MinNotZero(SpeedMin, a_other.SpeedMin);
            AltMax = Math.Max(AltMax, a_other.AltMax);
            AltMin = (int)MinNotZero(AltMin, a_other.AltMin);
            HeartbeatsMax = Math.Max(HeartbeatsMax, a_other.HeartbeatsMax);
            HeartbeatsMin = (int)MinNotZero(HeartbeatsMin, a_other.HeartbeatsMin);
            StepsMax = Math.Max(StepsMax, a_other.StepsMax);
            StepsMin = (int)MinNotZero(StepsMin, a_other.StepsMin);
            AltSumUp += a_other.AltSumUp;
            AltSumDown += a_other.AltSumDown;
            TimeMoving = moving;
            TimePaused += a_other.TimePaused;
            Area += a_other.Area;
        }

        private static double MinNotZero(double a, double b)
        {
            if (a == 0) return b;
            if (b == 0) return a;
            return Math.Min(a, b);
        }
    }
}

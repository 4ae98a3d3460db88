/*
 * Computes and carries summary statistics for a track or route: length, duration, start and end
 * times, point count and a Statistics object with speed, altitude, heart-rate and step values. The
 * segment constructor does the full computation and also writes each point's Pos, TotalMeters and
 * TotalSeconds. Other constructors copy values from a mark or parse them from its Summary text.
 * Static helpers write the results back onto marks, either by full recomputation or incrementally
 * when a point is appended.
 */
using System;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Localization;

namespace LanraVia.Db.Statistic
{
    public partial class StatsManager : IStatistic
    {
        public double LengthMeters { get; set; }
        public double DurationSeconds { get; set; }
        public DateTime StartTime { get; set; } = DateTime.MinValue;
        public DateTime EndTime { get; set; } = DateTime.MinValue;
        public int CountPoints { get; set; }
        public Statistics Statistics { get; set; }
        public string StatisticsXml { get; set; } = null;
  
        /// <summary>
        /// A non-empty track whose last point has zero TotalMeters gets the segment constructor run
        /// over all joined segments. The instance is discarded, so only the constructor's writes to
        /// the points remain. A one-point track always qualifies, because its only point gets 0.
        /// </summary>
        public static void MakeSure(Segments track)
        {
            bool recalc = false;
            if (track.CountPoints > 0)
            {
                if (track.GetPoint(track.CountPoints - 1).TotalMeters == 0)
                {
                    recalc = true;
                }
            }
            if (recalc) new StatsManager(track.AllJoined());
        }

        public StatsManager()
        {
            Statistics = new Statistics();
        }

        /// <summary>
        /// Copies length, duration, start time, count and a clone of Statistics when the mark
        /// implements IStatistic. A null markex or a mark that doesn't implement it leaves the
        /// defaults in place.
        /// </summary>
        public StatsManager(IMarkEx markex)
        {
            Statistics = new Statistics();
            IStatistic s = markex?.Mark as IStatistic;
            if (s == null) return;
            LengthMeters = s.LengthMeters;
            DurationSeconds = s.DurationSeconds;
            StartTime = s.StartTime;
            CountPoints = s.CountPoints;
            this.Statistics = s.Statistics.Clone();
        }

        /// <summary>
        /// Walks the points twice. The first pass numbers them and accumulates distance, elapsed
        /// time and min/max values. The second pass sorts each leg into moving or paused time and
        /// sums climbs and descents. A null segment leaves every value at its default.
        /// </summary>
        public StatsManager(Segment points)
        {
            Statistics = new Statistics();
            if (points == null) return;

            CountPoints = points.Count;
            LengthMeters = 0;
            DurationSeconds = 0;
            Statistics = new Statistics();
            if (CountPoints > 0)
            {
                StartTime = points[0].Datetime;
                EndTime = points[CountPoints - 1].Datetime;
                DurationSeconds = (points[CountPoints - 1].Datetime - StartTime).TotalSeconds;
                Statistics.Area = Clipping.CalcAreaKm2(points);
                // The first point alone decides the kind for the whole segment. A route is matched
                // by exact type, a track by an is test.
                isroute = points[0].GetType() == typeof(RouteWaypoint);
                istrack = points[0] is Trackpoint;
                double lastalt = 0;
                int hsum = 0;
                int stepssum = 0;
                for (int i = 0; i < CountPoints; i++)
                {
                    IMarkPoint p1 = points[i];
                    // Pos is 1-based. TotalMeters is a running sum of leg distances, so legs of
                    // 100 m and 150 m give three points 0, 100 and 250.
                    p1.Pos = i + 1;
                    if (i == 0)
                    {
                        p1.TotalMeters = 0;
                    }
                    else
                    {
                        double l = Calculations.CalcDistanceMeter(points[i - 1].Coordinate, p1.Coordinate);
                        p1.TotalMeters = points[i - 1].TotalMeters + l;
                    }
                    p1.TotalSeconds = (p1.Datetime - points[0].Datetime).TotalSeconds;
                    Statistics.SpeedMax = Math.Max(Statistics.SpeedMax, p1.Speed);
                    Statistics.SpeedMin = HelperX.MinIfNotNull(Statistics.SpeedMin, p1.Speed);
                    Statistics.AltMax = Math.Max(Statistics.AltMax, (int)p1.Alt);
                    Statistics.AltMin = HelperX.MinIfNotNull(Statistics.AltMin, (int)p1.Alt);
                    if (istrack)
                    {
                        Trackpoint p = p1 as Trackpoint;
                        Statistics.HeartbeatsMax = Math.Max(Statistics.HeartbeatsMax, p.HeartBeatsPerMinute);
                        Statistics.HeartbeatsMin = HelperX.MinIfNotNull(Statistics.HeartbeatsMin, p.HeartBeatsPerMinute);
                        Statistics.StepsMax = Math.Max(Statistics.StepsMax, p.StepsPerMinute);
                        Statistics.StepsMin = HelperX.MinIfNotNull(Statistics.StepsMin, p.StepsPerMinute);
                        hsum += p.HeartBeatsPerMinute;
                        stepssum += p.StepsPerMinute;
                    }
                }
                LengthMeters = points.Last().TotalMeters;
                // Averages use integer division over all points, including those reporting zero,
                // so a sum of 250 over 3 points gives 83. A sum of 0 leaves the average unset.
                if (hsum > 0) Statistics.HeartbeatsAvg = hsum / CountPoints;
                if (stepssum > 0) Statistics.StepsAvg = stepssum / CountPoints;

                // Each consecutive pair is visited once, so i stops at CountPoints - 2. Routes
                // skip this loop, and a pair is skipped when its second point has Fp set.
                for (int i = 0; i <= CountPoints - 2; i++)
                {
                    double m = Calculations.CalcDistanceMeter(points[i].Coordinate, points[i + 1].Coordinate);
                    if (!isroute)
                        if (!((points[i + 1] as Trackpoint).Fp))
                        {
                            double s = (points[i + 1].Datetime - points[i].Datetime).TotalSeconds;
                            // A leg with zero or negative time gets speed 0. For example, 10 m in
                            // 60 s is about 0.17 m/s, which is below the threshold, so those 60 s
                            // count as paused.
                            double v = s > 0 ? m / s : 0;
                            // keep it simple
                            const double MOVING_MIN_SPEED_MS = 0.2776;  // <-->  1km/h = 0,2776m/sec   
                            bool moving = v >= MOVING_MIN_SPEED_MS;
                            if (moving) Statistics.TimeMoving += s; else Statistics.TimePaused += s;

                            // lastalt is a hysteresis anchor that moves only when a point differs
                            // from it by more than 10 m. Starting at 100 m, points at 105 m and
                            // then 112 m add nothing and then 12 m to AltSumUp, and the anchor
                            // moves to 112 m.
                            const double ALT_RANGE = 10; // [m], for altitude changes
                            if (i == 0) lastalt = points[i].Alt;
                            double diff = points[i + 1].Alt - lastalt;
                            double d = Math.Abs(diff);
                            if (d > ALT_RANGE)
                            {
                                lastalt = points[i + 1].Alt;
                                if (diff < 0)
                                    Statistics.AltSumDown += d;
                                else
                                    Statistics.AltSumUp += d;
                            }
                        }
                }
                // Both averages use the full length. For example, 1000 m over 500 s in total, with
                // 400 s moving, gives 2 m/s overall and 2.5 m/s while moving.
                if (DurationSeconds > 0) Statistics.SpeedAvg = LengthMeters / DurationSeconds;
                if (Statistics.TimeMoving > 0) Statistics.SpeedAvgMoving = LengthMeters / Statistics.TimeMoving;
            }
        }

        /// <summary>
        /// An empty receiver takes the other manager's start and end times; otherwise the time
        /// range is widened to cover both. Duration becomes the sum of both durations, not the span
        /// between the merged start and end.
        /// </summary>
        public void Join(StatsManager otherstatistic)
        {
            if (otherstatistic == null) return;
            if (CountPoints == 0)
            {
                StartTime = otherstatistic.StartTime;
                EndTime = otherstatistic.EndTime;
            }
            else
            {
                if (otherstatistic.StartTime < StartTime) StartTime = otherstatistic.StartTime;
                if (otherstatistic.EndTime > EndTime) EndTime = otherstatistic.EndTime;
            }

            LengthMeters += otherstatistic.LengthMeters;
            DurationSeconds += otherstatistic.DurationSeconds;
            CountPoints += otherstatistic.CountPoints;
            var _ = this.Statistics; // initialize statistics
            this.Statistics.Join(otherstatistic.Statistics);
        }

        /// <summary>
        /// The text depends on the case: no points, a single point shown as a waypoint, a route, a
        /// track with zero duration whose time fields show na, or a full track summary. isroute
        /// stays false unless a constructor set it.
        /// </summary>
        public string Summary
        {
            get
            {
                if (CountPoints == 0) return AppResources.TextEmpty;
                if (CountPoints == 1) return "Waypoint" + " - " + StartTime.ToLocalTime(); // waypoint              
                if (isroute)
                    return string.Format(AppResources.TextRouteSummary, CountPoints,
                                          Units.ToStringDist(LengthMeters), Units.ToStringDuration(DurationSeconds),
                                          StartTime.ToLocalTime());
                if (DurationSeconds == 0)
                {
                    return string.Format(AppResources.TextTrackSummary, CountPoints, Units.ToStringDist(LengthMeters), "na", "na") +
                "\r\n" + string.Format(AppResources.TextTrackSummaryEx, "na", "na", "na", Units.ToStringAlt(Statistics.AltSumUp), Units.ToStringAlt(Statistics.AltSumDown));
                }
                return string.Format(AppResources.TextTrackSummary, CountPoints, Units.ToStringDist(LengthMeters),
                             Units.ToStringDuration(DurationSeconds), StartTime.ToLocalTime() + " - " + EndTime.ToLocalTime()) +
                "\r\n" + string.Format(AppResources.TextTrackSummaryEx, Units.ToStringDuration(Statistics.TimeMoving), Units.ToStringDuration(Statistics.TimePaused),
                            Units.ToStringSpeed(Statistics.SpeedAvg), Units.ToStringAlt(Statistics.AltSumUp), Units.ToStringAlt(Statistics.AltSumDown));
            }
        }

        /// <summary>
        /// Rebuilds length and count from a comma-separated Summary in which length is given in
        /// kilometres. For a route, two fields mean length then count, and with three or more the
        /// count is the third field. For a track, count comes first and length second. If a route's
        /// fields parse as 12.5 and 40, the result is 12500 m and 40 points. An exception stops
        /// parsing and keeps whatever was already set.
        /// </summary>
        public StatsManager(IMark mark)
        {
            Statistics = new Statistics();
            if (string.IsNullOrEmpty(mark.Summary)) return;
            try
            {
                var s = mark.Summary.Split(',');
                if (mark is Route)
                {
                    isroute = true;
                    if (s.Length == 2)
                    {
                        CountPoints = Units.StringToInt(s[1]);
                        LengthMeters = Units.StringToDouble(s[0]) * 1000;
                    }
                    if (s.Length >= 3)
                    {
                        CountPoints = Units.StringToInt(s[2]);
                        LengthMeters = Units.StringToDouble(s[0]) * 1000;
                    }
                }
                else if (mark is Track)
                {
                    if (s.Length >= 2)
                    {
                        CountPoints = Units.StringToInt(s[0]);
                        LengthMeters = Units.StringToDouble(s[1]) * 1000;
                    }
                }

            }
            catch (Exception) { } // can fail for old db entries
        }

        public static void UpdateTrackStatistic(IMarkEx markex)
        {
            UpdateTrackStatistic(markex.Mark, markex.Track);
        }

        /// <summary>
        /// Recomputes everything from the points, stores the new Summary on the mark and copies the
        /// results via CopyStatistics. Returns true when the summary text changed.
        /// </summary>
        public static bool UpdateTrackStatistic(IMark mark, Segments points)
        {
            StatsManager stats = new StatsManager(points);
            bool changed = mark.Summary != stats.Summary;
            mark.Summary = stats.Summary;
            stats.CopyStatistics(mark as IStatistic);
            return changed;
        }

        /// <summary>
        /// Assumes exactly one point has been appended to markex.Track since the last update. It
        /// adds only the distance and time between the last two points and sets the count, leaving
        /// other Statistics values untouched. With fewer than two recorded points it falls back to
        /// full recomputation. The mark must implement IStatistic.
        /// </summary>
        public static void UpdateTrackStatisticAddNewPoint(IMarkEx markex)
        {
            IStatistic s = markex.Mark as IStatistic;
            if (s.CountPoints < 2)
            {
                UpdateTrackStatistic(markex);
            }
            else
            {
                int n = markex.Track.CountPoints;
                IMarkPoint p1 = markex.Track.GetPoint(n - 2);
                IMarkPoint p2 = markex.Track.GetPoint(n - 1);
                double m = Calculations.CalcDistanceMeter(p1.Coordinate, p2.Coordinate);
                double s2 = (p2.Datetime - p1.Datetime).TotalSeconds;
                s.DurationSeconds += s2;
                s.LengthMeters += m;
                s.CountPoints = n;
            }
            // Both branches end by rewriting the summary in the short track form, which replaces
            // the longer text that full recomputation writes.
            markex.Mark.Summary = string.Format(AppResources.TextTrackSummary, s.CountPoints, Units.ToStringDist(s.LengthMeters),
                               Units.ToStringDuration(s.DurationSeconds), markex.Track.FirstPoint.Datetime.ToLocalTime());
        }

        bool isroute = false, istrack = true;

        /// <summary>
        /// Builds a multi-line label in a fixed order: area, length, point count, duration, each
        /// included only if its flag is set. With no flags set the result is empty. The mark must
        /// implement both IMarkStyle and IStatistic.
        /// </summary>
        public static string GetLabel(IMarkEx markex)
        {
            string s = string.Empty;
            var flags = (markex.Mark as IMarkStyle).MarkStyleEx.LabelStatsFlags;
            IStatistic ms = markex.Mark as IStatistic;
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Area))
            {
                HelperX.AddLine(ref s, Units.ToStringArea(ms.Statistics.Area));
            }
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Length))
            {
                HelperX.AddLine(ref s, Units.ToStringDist(ms.LengthMeters));
            }
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.CountPoints))
            {
                HelperX.AddLine(ref s, "# " + ms.CountPoints);
            }
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Duration))
            {
                HelperX.AddLine(ref s, Units.ToStringDuration(ms.DurationSeconds));
            }
            return s;
        }

    }
}

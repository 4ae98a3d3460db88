using System;

namespace LanraVia.Db.Statistic
{
    /// <summary>
    /// A mark with points that keeps the statistic of its points (track, route).
    /// </summary>
    public interface IStatistic
    {
        double LengthMeters { get; set; }
        double DurationSeconds { get; set; }
        DateTime StartTime { get; set; }
        int CountPoints { get; set; }
        Statistics Statistics { get; set; }
    }
}

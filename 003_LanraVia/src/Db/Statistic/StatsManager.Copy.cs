namespace LanraVia.Db.Statistic
{
    public partial class StatsManager
    {
        /// <summary>
        /// Writes the statistic into the mark (nothing for a mark without statistic).
        /// </summary>
        public void CopyStatistics(IStatistic a_mark)
        {
            if (a_mark == null)
                return;
            a_mark.LengthMeters = LengthMeters;
            a_mark.DurationSeconds = DurationSeconds;
            a_mark.StartTime = StartTime;
            a_mark.CountPoints = CountPoints;
            a_mark.Statistics = Statistics?.Clone();
        }
    }
}

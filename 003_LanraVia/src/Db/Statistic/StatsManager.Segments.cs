using LanraVia.Geo;

namespace LanraVia.Db.Statistic
{
    public partial class StatsManager
    {
        /// <summary>
        /// The statistic of all segments joined.
        /// </summary>
        public StatsManager(Segments a_points)
            : this(a_points?.AllJoined())
        {
        }
    }
}

using LanraVia.Db;

namespace LanraVia.Helper
{
    /// <summary>
    /// A mark that stands for a stored waypoint.
    /// </summary>
    public class DbWaypointMark
    {
        /// <summary>
        /// The stored waypoint; null when it is gone.
        /// </summary>
        public Waypoint WptBase { get; set; }
    }
}

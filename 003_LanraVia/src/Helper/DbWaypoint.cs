using System;

namespace LanraVia.Helper
{
    public class DbWaypoint
    {
        /// <summary>
        /// Flags of stored waypoints.
        /// </summary>
        [Flags]
        public enum WaypointFlag
        {
            None = 0,
            Removed = 1 << 0,
            Temp = 1 << 1
        }
    }
}

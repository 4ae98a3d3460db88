using System;
using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// The cursor of the maps.
    /// </summary>
    public static class MapCursor
    {
        /// <summary>
        /// The cursor moved to the place; the second value is the hit tolerance in degrees.
        /// </summary>
        public static event Action<Coordinate, double> OnCursorChanged;

        public static void CursorChanged(Coordinate a_location, double a_tolerance)
        {
            OnCursorChanged?.Invoke(a_location, a_tolerance);
        }
    }
}

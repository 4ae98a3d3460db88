using System.Collections.Generic;

namespace LanraVia.Db
{
    /// <summary>
    /// Numbers points: each gets its place in the list as name, with leading zeros to the width
    /// of the count ("01" ... "12").
    /// </summary>
    public class Rename
    {
        /// <summary>
        /// The number of the first point.
        /// </summary>
        public int Start { get; set; } = 1;

        public static void RenameSelection(IEnumerable<RouteWaypoint> a_points, Rename a_rename)
        {
            var points = new List<RouteWaypoint>(a_points);
            int width = (a_rename.Start + points.Count - 1).ToString().Length;
            for (int i = 0; i < points.Count; i++)
                points[i].Name = (a_rename.Start + i).ToString().PadLeft(width, '0');
        }
    }
}

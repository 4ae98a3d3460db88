namespace LanraVia.Geo
{
    /// <summary>
    /// Cutting lines to rectangles and measuring polygons.
    /// </summary>
    public static partial class Clipping
    {
        /// <summary>
        /// Cuts the line from (lat0, lon0) to (lat1, lon1) to the rectangle (Liang-Barsky);
        /// false when no part of it lies inside. t0 and t1 are where the kept part starts and
        /// ends along the line (0..1).
        /// </summary>
        public static bool ClipLine(double lat0, double lon0, double lat1, double lon1, LocationArea area, out double t0, out double t1)
        {
            t0 = 0;
            t1 = 1;
            double dlat = lat1 - lat0;
            double dlon = lon1 - lon0;
            // Each side limits the range of the line's parameter.
            double[] p = { -dlon, dlon, -dlat, dlat };
            double[] q = { lon0 - area.West, area.East - lon0, lat0 - area.South, area.North - lat0 };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0)
                        return false;
                    continue;
                }
                double r = q[i] / p[i];
                if (p[i] < 0)
                {
                    if (r > t1)
                        return false;
                    if (r > t0)
                        t0 = r;
                }
                else
                {
                    if (r < t0)
                        return false;
                    if (r < t1)
                        t1 = r;
                }
            }
            return true;
        }
    }
}

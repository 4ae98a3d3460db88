using LanraVia.Geo;

namespace LanraVia.Portal
{
    /// <summary>
    /// One request to a portal: the text to find or the position to look up, the area and the
    /// most results wanted (0 for the portal's default).
    /// </summary>
    public class SearchJob
    {
        public SearchJob(eSearchWhere where)
        {
            Where = where;
        }

        public eSearchWhere Where { get; }

        public string Phrase { get; set; }

        public Coordinate Center { get; set; }

        public LocationArea PointsInArea { get; set; }

        public uint MaxResults { get; set; }

        /// <summary>
        /// The category key searched.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The caller's object, handed back on the results.
        /// </summary>
        public object Tag { get; set; }
    }
}

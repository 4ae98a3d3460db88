namespace LanraVia.Qmv
{
    /// <summary>
    /// A line or area of a vector map with its style and tags.
    /// </summary>
    public class Line
    {
        public long Id { get; set; }

        public int StyleId { get; set; }

        public ListLatLon LatLons { get; set; } = new ListLatLon();

        public string Label { get; set; }

        /// <summary>
        /// Tags as "key=value" pairs separated by commas.
        /// </summary>
        public string Info { get; set; }
    }
}

namespace LanraVia.Qmv
{
    /// <summary>
    /// A point of a vector map: position, the zoom level from which it shows, name and tags.
    /// </summary>
    public class Poi
    {
        public long Id { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }

        public float Z { get; set; }

        public int StyleId { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Tags as "key=value" pairs separated by commas.
        /// </summary>
        public string Info { get; set; }
    }
}

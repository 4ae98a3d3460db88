namespace LanraVia.Qmv
{
    /// <summary>
    /// A style of a vector map: the tags of the objects drawn with it, the zoom range and the
    /// number of objects using it.
    /// </summary>
    public class StyleTags
    {
        public int Id { get; set; }

        /// <summary>
        /// Tags as "key=value" pairs separated by commas.
        /// </summary>
        public string Tags { get; set; }

        public float Z0 { get; set; }

        public float Z1 { get; set; }

        public int Count { get; set; }
    }
}

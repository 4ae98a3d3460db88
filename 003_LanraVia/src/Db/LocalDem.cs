namespace LanraVia.Db
{
    /// <summary>
    /// An elevation model on this computer, as the settings keep it.
    /// </summary>
    public class LocalDem
    {
        public string Name { get; set; }

        /// <summary>
        /// The path of its file.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Where it came from (the portal item or the download url).
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Points get their elevation from it.
        /// </summary>
        public bool Active { get; set; }
    }
}

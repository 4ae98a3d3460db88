namespace LanraVia.Portal
{
    /// <summary>
    /// A category of points (of a portal or of a vector map): key, label, icon and help text.
    /// </summary>
    public class Category
    {
        public string Key { get; set; }

        public string Label { get; set; }

        public string Icon { get; set; }

        public string Hint { get; set; }

        /// <summary>
        /// True for categories drawn as surfaces into the map image rather than as points.
        /// </summary>
        public bool IsSurface { get; set; }

        /// <summary>
        /// True for the category of the program's own waypoints, which the source adds to its
        /// own categories.
        /// </summary>
        public bool IsQVWP { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Label) ? Key : Label;
        }
    }
}

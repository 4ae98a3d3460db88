namespace LanraVia.Db
{
    /// <summary>
    /// Data of a photo besides its columns, kept as JSON in one column.
    /// </summary>
    public class PhotoDataExType
    {
        /// <summary>
        /// Degrees to turn the image by to show it upright (0, 90, 180, 270).
        /// </summary>
        public int Rotation { get; set; }
    }
}

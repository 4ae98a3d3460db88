namespace BelviVo.Settings
{
    public partial class GpsSettings
    {
        /// <summary>
        /// Read timeout of the serial GPS in milliseconds.
        /// </summary>
        public int GpsReadtimeout { get; set; } = 1000;
    }
}

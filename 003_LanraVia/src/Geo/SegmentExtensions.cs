namespace LanraVia.Geo
{
    public static class SegmentExtensions
    {
        /// <summary>
        /// Proj4 parameters of the web (pseudo) mercator, EPSG:3857.
        /// </summary>
        public const string PROJ_WEBMERCATOR = "+proj=merc +a=6378137 +b=6378137 +lat_ts=0 +lon_0=0 +x_0=0 +y_0=0 +k=1 +units=m +nadgrids=@null +no_defs";
    }
}

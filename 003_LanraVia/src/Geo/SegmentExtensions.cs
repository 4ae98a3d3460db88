namespace LanraVia.Geo
{
    public enum SegmentExtensions
    {
        PROJ_WEBMERCATOR
    }
}

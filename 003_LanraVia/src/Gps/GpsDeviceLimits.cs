namespace LanraVia.Gps
{
    /// <summary>
    /// What a GPS device takes in a route: the points, and the shaping points between two vias.
    /// </summary>
    public class GpsDeviceLimits
    {
        public int MaxRoutePts { get; set; }

        public int MaxShapingPtsBetweenVias { get; set; }
    }
}

namespace LanraVia.Qmv
{
    /// <summary>
    /// A point of a vector map line, in degrees.
    /// </summary>
    public class LatLon
    {
        public float Lat { get; set; }

        public float Lon { get; set; }
    }
}

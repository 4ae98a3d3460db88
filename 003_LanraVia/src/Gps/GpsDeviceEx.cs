namespace LanraVia.Gps
{
    /// <summary>
    /// A GPS device as an item of the explorer.
    /// </summary>
    public class GpsDeviceEx
    {
        public GpsDeviceEx(IGpsDataProvider gps)
        {
            Gps = gps;
        }

        public IGpsDataProvider Gps { get; }

        public override string ToString()
        {
            return Gps?.Name;
        }
    }
}

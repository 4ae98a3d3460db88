using LanraVia.Db;

namespace LanraVia.Gps
{
    /// <summary>
    /// A GPS device as an item of the explorer: the device's file item, as in the device list.
    /// </summary>
    public class GpsDeviceEx : FileEx
    {
        public GpsDeviceEx(IGpsDataProvider gps)
            : base(new GpsDevice(gps, gps?.Source), null, null)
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

using Windows.Devices.Geolocation;

namespace LanraVia.Geo
{
    public partial class Coordinate
    {
        /// <summary>
        /// The position for the Windows map services.
        /// </summary>
        public Geopoint ToGeopoint()
        {
            return new Geopoint(new BasicGeoposition { Latitude = Latitude, Longitude = Longitude, Altitude = Altitude });
        }
    }
}

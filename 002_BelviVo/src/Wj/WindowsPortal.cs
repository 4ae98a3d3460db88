/*
 * Adapts the Windows map location finder to the app's online portal interface. A search either
 * reverse-geocodes the job's center into one Address, when a valid center is given with no phrase,
 * or geocodes the phrase near the optional center into waypoint marks. GetInstance sets the map
 * service token on every call and lazily creates one shared instance, though the public
 * constructor still allows more. A non-success finder status becomes an ErrorMessage on an
 * otherwise empty result, while exceptions are rethrown to the caller.
 */
using System;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;

using Address = LanraVia.Geo.Address;

namespace Wj
{
    /// <summary>
    /// OnlinePortal using the system services of WINDOWS
    /// </summary>
    public class WindowsPortal : LanraVia.Portal.IOnlinePortal
    {
        public System.Collections.Generic.List<LanraVia.Portal.Category> Categories { get; }
        public System.Collections.Generic.List<LanraVia.Portal.Category> Categories2{ get; }
        public string Label2 => string.Empty;
        public string Description => "For Windows 10 and later";

        static WindowsPortal _instance;

        /// <summary>
        /// The token is assigned before the null check, so it is reapplied even when the shared
        /// instance already exists.
        /// </summary>
        public static WindowsPortal GetInstance()
        {
            Windows.Services.Maps.MapService.ServiceToken = "YOUR_MAPS_SERVICE_TOKEN";
            if (_instance == null)
            {
                _instance = new WindowsPortal();
            }
            return _instance;
        }

        public WindowsPortal()
        { 
        }
        /// <summary>
        /// Routing example: a center with IsOk true and a null or empty phrase goes to reverse
        /// lookup; the same center with the phrase "cafe" goes to FindLocations, which uses the
        /// center only as a reference point.
        /// </summary>
        async System.Threading.Tasks.Task<LanraVia.Portal.SearchResults> LanraVia.Portal.IOnlinePortal.Search(LanraVia.Portal.SearchJob thissearch)
        {
            if (thissearch.Center != null && thissearch.Center.IsOk && string.IsNullOrEmpty(thissearch.Phrase))
                return await SearchAddreses(thissearch);
            return await FindLocations(thissearch);
        }

        async System.Threading.Tasks.Task<LanraVia.Portal.SearchResults> FindLocations(LanraVia.Portal.SearchJob thissearch)
        {
            try
            {
                var ses = new LanraVia.Portal.SearchResults();
                // A null center passes no reference point to the finder; MaxResults is cast to
                // uint because the finder takes an unsigned result cap.
                Windows.Services.Maps.MapLocationFinderResult result = await Windows.Services.Maps.MapLocationFinder.FindLocationsAsync(thissearch.Phrase, thissearch.Center == null ? null : (Windows.Devices.Geolocation.Geopoint)thissearch.Center.ToGeopoint(), (uint)thissearch.MaxResults);

                if (result.Status != Windows.Services.Maps.MapLocationFinderStatus.Success)
                {
                    LanraVia.Portal.SearchResults xse = new LanraVia.Portal.SearchResults();
                    xse.ErrorMessage = result.Status.ToString();
                    ses = xse;
                    return ses;
                }

                foreach (Windows.Services.Maps.MapLocation resuse in result.Locations)
                {
                    LanraVia.Db.Waypoint wee = new LanraVia.Db.Waypoint();
                    wee.Lat = resuse.Point.Position.Latitude;
                    wee.Lon = resuse.Point.Position.Longitude;
                    wee.Info = resuse.Address.FormattedAddress;
                    wee.Name = resuse.DisplayName;

                    // With no center, dist stays 0 and every location is kept; otherwise matches
                    // 1,000,000 m (1000 km) or farther away are dropped, so a hit 1,200 km off is
                    // skipped.
                    double dist = 0;
                    if (thissearch.Center != null)
                        dist = LanraVia.Geo.Calculations.CalcDistanceMeter(thissearch.Center, wee.Coordinate);

                    if (dist < 1_000_000)
                    {
                        ses.Marks.Add(new LanraVia.Db.WaypointEx(wee, null));
                    }
                }

                return ses;
            }
            catch (Exception)
            {
                throw;
            }
        }
        

        async System.Threading.Tasks.Task<LanraVia.Portal.SearchResults> SearchAddreses(LanraVia.Portal.SearchJob thissearch)
        {
            try
            {
                // Center is non-null and valid here because Search only routes to this method
                // after checking both.
                Windows.Devices.Geolocation.BasicGeoposition bp = new Windows.Devices.Geolocation.BasicGeoposition();
                bp.Latitude = thissearch.Center.Latitude;
                bp.Longitude = thissearch.Center.Longitude;


                Windows.Services.Maps.MapLocationFinderResult result = await Windows.Services.Maps.MapLocationFinder.FindLocationsAtAsync(new Windows.Devices.Geolocation.Geopoint(bp));
                var ses = new LanraVia.Portal.SearchResults();

                if (result.Status != Windows.Services.Maps.MapLocationFinderStatus.Success)
                {
                    LanraVia.Portal.SearchResults xse = new LanraVia.Portal.SearchResults();
                    xse.ErrorMessage = result.Status.ToString();
                    ses = xse;
                    return ses;
                }


                // Only the first returned location is converted; an empty list leaves Address
                // unset and ErrorMessage empty, so callers see a successful result with no
                // address.
                if (result.Locations.Count > 0)
                {
                    Windows.Services.Maps.MapLocation rs = result.Locations[0];
                    ses.Address = ToAddress(rs);
                }

                return ses;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Copies the point and the MapAddress fields across one to one, with District mapped to
        /// Residential and Town to City.
        /// </summary>
        Address ToAddress(Windows.Services.Maps.MapLocation location)
        {
            Windows.Services.Maps.MapAddress adr = location.Address;

            var ss = new Address()
            {
                Lat = location.Point.Position.Latitude,
                Lon = location.Point.Position.Longitude,
                Building = adr.BuildingName,
                Road = adr.Street,
                StreetNumber = adr.StreetNumber,
                Residential = adr.District,
                City = adr.Town,
                Region = adr.Region,
                Postcode = adr.PostCode,
                Country = adr.Country,
                CountryCode = adr.CountryCode
            };

            return ss;
        }
    }
}

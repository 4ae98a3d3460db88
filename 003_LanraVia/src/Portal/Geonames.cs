using System;
using System.Globalization;
using System.Threading.Tasks;
using LanraVia.Geo;
using Newtonsoft.Json.Linq;

namespace LanraVia.Portal
{
    /// <summary>
    /// Look-ups at a GeoNames service.
    /// </summary>
    public class Geonames
    {
        /// <summary>
        /// The time zone of a position (the service's "timezoneJSON" request).
        /// </summary>
        public static class GeoNamesTimezones
        {
            public static string Url { get; set; } = "http://api.geonames.org/timezoneJSON";

            /// <summary>
            /// The service's user; none is set, and without one no request is sent.
            /// </summary>
            public static string UserName { get; set; }

            /// <summary>
            /// Looks up the time zone and keeps its present offset from UTC in the coordinate
            /// (More.TimeOffset); false when it cannot be had.
            /// </summary>
            public static async Task<bool> GetTimezone(Coordinate coordinate)
            {
                if (string.IsNullOrEmpty(UserName) || !Coordinate.IsCoordinateOk(coordinate))
                    return false;
                string url = string.Format(CultureInfo.InvariantCulture, "{0}?lat={1}&lng={2}&username={3}",
                    Url, coordinate.Latitude, coordinate.Longitude, Uri.EscapeDataString(UserName));
                var answer = await HelperWeb.DownloadAsyncResult(url);
                if (!answer.IsOk)
                    return false;
                try
                {
                    JObject json = JObject.Parse(answer.ResultAsString);
                    string id = (string)json["timezoneId"];
                    if (id != null && TimeZoneInfo.TryFindSystemTimeZoneById(id, out TimeZoneInfo zone))
                        coordinate.More.TimeOffset = zone.GetUtcOffset(DateTime.UtcNow);
                    else if (json["rawOffset"] != null)
                        coordinate.More.TimeOffset = TimeSpan.FromHours(json["rawOffset"].Value<double>());
                    else
                        return false;
                    return true;
                }
                catch (Exception ex) when (ex is Newtonsoft.Json.JsonException || ex is InvalidCastException || ex is FormatException)
                {
                    return false;
                }
            }
        }
    }
}

using System;
using System.Globalization;
using System.Threading.Tasks;
using LanraVia.Db;
using Newtonsoft.Json.Linq;

namespace LanraVia.Portal.Weather
{
    /// <summary>
    /// The current weather at a position from an OpenWeatherMap service (its "weather" request
    /// by latitude and longitude, answered in JSON), as a waypoint: temperature and sky as name,
    /// the place as info, the weather icon as symbol.
    /// </summary>
    public class OpenWeather : IOnlinePortal
    {
        private static OpenWeather _instance;

        public static OpenWeather Instance()
        {
            return _instance ?? (_instance = new OpenWeather());
        }

        /// <summary>
        /// The address of the service's current-weather request.
        /// </summary>
        public static string Url { get; set; } = "https://api.openweathermap.org/data/2.5/weather";

        /// <summary>
        /// The key of the service's user; none is set, and without one no request is sent.
        /// </summary>
        public static string ApiKey { get; set; }

        public async Task<SearchResults> Search(SearchJob thissearch)
        {
            var results = new SearchResults { Tag = thissearch.Tag };
            if (string.IsNullOrEmpty(ApiKey) || thissearch.Center == null)
            {
                results.ErrorMessage = "No weather service key";
                return results;
            }
            string url = string.Format(CultureInfo.InvariantCulture, "{0}?lat={1}&lon={2}&units=metric&appid={3}",
                Url, thissearch.Center.Latitude, thissearch.Center.Longitude, Uri.EscapeDataString(ApiKey));
            var answer = await HelperWeb.DownloadAsyncResult(url);
            if (!answer.IsOk)
            {
                results.ErrorMessage = answer.ErrorMessage;
                return results;
            }
            try
            {
                JObject json = JObject.Parse(answer.ResultAsString);
                JToken weather = json["weather"]?[0];
                double temperature = json["main"]?["temp"]?.Value<double>() ?? double.NaN;
                var waypoint = new Waypoint
                {
                    Name = (double.IsNaN(temperature) ? "" : temperature.ToString("0", CultureInfo.InvariantCulture) + " °C ") + (string)weather?["description"],
                    Info = (string)json["name"],
                    Symbol = (string)weather?["icon"],
                    Lat = json["coord"]?["lat"]?.Value<double>() ?? thissearch.Center.Latitude,
                    Lon = json["coord"]?["lon"]?.Value<double>() ?? thissearch.Center.Longitude,
                    Datetime = json["dt"] == null ? DateTime.Now : DateTimeOffset.FromUnixTimeSeconds(json["dt"].Value<long>()).LocalDateTime
                };
                results.Marks.Add(new WaypointEx(waypoint, null));
            }
            catch (Exception ex) when (ex is Newtonsoft.Json.JsonException || ex is InvalidCastException || ex is FormatException)
            {
                results.ErrorMessage = ex.Message;
            }
            return results;
        }
    }
}

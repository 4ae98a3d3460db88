using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Portal.Weather;
using Xunit;

namespace BelviVo.Tests
{
    public class PortalTests
    {
        /// <summary>
        /// A loopback server that answers each request with the text, and keeps the query it got.
        /// </summary>
        static (HttpListener listener, string url) Serve(string answer, StringBuilder query)
        {
            var listener = Loopback.Listen(out string url);
            Task.Run(async () =>
            {
                var ctx = await listener.GetContextAsync();
                query.Append(ctx.Request.Url.Query);
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                ctx.Response.Close();
            });
            return (listener, url + "w");
        }

        [Fact]
        public async Task WeatherAtAPositionBecomesAWaypoint()
        {
            var query = new StringBuilder();
            var (listener, url) = Serve("{\"coord\":{\"lon\":16.37,\"lat\":48.21},\"weather\":[{\"description\":\"clear sky\",\"icon\":\"01d\"}],\"main\":{\"temp\":21.6},\"dt\":1700000000,\"name\":\"Vienna\"}", query);
            using (listener)
            {
                var job = new SearchJob(eSearchWhere.World) { Center = new Coordinate(48.2, 16.4) };
                OpenWeather.Url = url;
                OpenWeather.ApiKey = null;
                Assert.False((await OpenWeather.Instance().Search(job)).HasResult);

                OpenWeather.ApiKey = "k";
                var results = await OpenWeather.Instance().Search(job);
                OpenWeather.ApiKey = null;

                Assert.Contains("lat=48.2&lon=16.4&units=metric&appid=k", query.ToString());
                var wp = (Waypoint)Assert.Single(results.Marks).Mark;
                Assert.Equal("22 °C clear sky", wp.Name);
                Assert.Equal("Vienna", wp.Info);
                Assert.Equal("01d", wp.Symbol);
                Assert.Equal(48.21, wp.Lat);
            }
        }

        [Fact]
        public async Task TimeZoneLookedUpReplacesTheSolarOffset()
        {
            var query = new StringBuilder();
            var (listener, url) = Serve("{\"lat\":27.7,\"lng\":85.3,\"timezoneId\":\"No/Such_Zone\",\"rawOffset\":5.75}", query);
            using (listener)
            {
                var kathmandu = new Coordinate(27.7, 85.3);
                Assert.Equal("UTC+6", Units.ToStringTimeOffset(kathmandu));

                Geonames.GeoNamesTimezones.Url = url;
                Geonames.GeoNamesTimezones.UserName = null;
                Assert.False(await Geonames.GeoNamesTimezones.GetTimezone(kathmandu));

                Geonames.GeoNamesTimezones.UserName = "u";
                Assert.True(await Geonames.GeoNamesTimezones.GetTimezone(kathmandu));
                Geonames.GeoNamesTimezones.UserName = null;

                Assert.Contains("username=u", query.ToString());
                Assert.Equal("UTC+5:45", Units.ToStringTimeOffset(kathmandu));
            }
        }
    }
}

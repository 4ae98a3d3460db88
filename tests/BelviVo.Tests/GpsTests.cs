using System;
using System.IO;
using System.Linq;
using System.Text;
using LanraVia.Gps;
using Xunit;

namespace BelviVo.Tests
{
    public class GpsTests
    {
        const string Rmc = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";
        const string Gga = "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47";

        [Fact]
        public void NmeaSentencesGivePositions()
        {
            Assert.True(NMEA.IsNmea(Rmc));
            Assert.False(NMEA.IsNmea(Rmc.Replace("*6A", "*00")));
            Assert.False(NMEA.IsNmea("hello, world"));

            var rmc = NMEA.ExtractNmeaGpsInfo(Rmc);
            Assert.Equal(48.1173, rmc.Latitude, 6);
            Assert.Equal(11.516667, rmc.Longitude, 6);
            Assert.Equal(22.4 * 1.852, rmc.Speed, 9);
            Assert.Equal(84.4, rmc.Course, 9);
            Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc), rmc.Datetime);

            var gga = NMEA.ExtractNmeaGpsInfo(Gga);
            Assert.Equal(545.4, gga.Altitude, 9);
            Assert.Equal(8, gga.More.Satellites);
            Assert.True(gga.More.Fix >= Fix.GpsOkFix);

            // A void RMC (no fix) and other sentences give no position.
            Assert.Null(NMEA.ExtractNmeaGpsInfo("$GPRMC,123519,V,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W"));
            Assert.Null(NMEA.ExtractNmeaGpsInfo("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39"));
        }

        [Fact]
        public void NmeaLogsGiveTheRmcPositionsWithTheGgaAltitudes()
        {
            string log = Gga + "\r\n" + Rmc + "\r\n$GPRMC,123520,A,4807.040,N,01131.002,E,022.4,084.4,230394,003.1,W\r\n";
            var positions = NMEA.ReadPositions(new MemoryStream(Encoding.ASCII.GetBytes(log)));

            Assert.Equal(2, positions.Count);
            Assert.Equal(545.4, positions[0].Altitude, 9);
            Assert.Equal(0, positions[1].Altitude);
            Assert.Equal(TimeSpan.FromSeconds(1), positions[1].Datetime - positions[0].Datetime);

            var track = NMEA.Import(new MemoryStream(Encoding.ASCII.GetBytes(log)), "log");
            Assert.Equal("log", track.Mark.Name);
            Assert.Equal(new[] { 545.4, 0 }, track.Track.AllJoined().Select(p => p.Alt));
            Assert.Null(NMEA.Import(new MemoryStream(Encoding.ASCII.GetBytes("$GPTXT,01,01,02,x*00\r\n")), "empty"));
        }
    }
}

using System;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using Xunit;

namespace BelviVo.Tests
{
    public class ProjectionTests
    {
        [Fact]
        public void ProjectionsMapDegreesToMetresAndBack()
        {
            var merc = new Proj4("EPSG:3857");
            merc.LatLon2XY(WebMercator.MaxLatitude, 180, out double x, out double y);
            Assert.Equal(20037508.342789244, x, 6);
            Assert.Equal(20037508.342789244, y, 3);

            var utm = new Proj4("EPSG:32633");
            utm.LatLon2XY(48, 15, out x, out y);
            Assert.Equal(500000, x, 6);
            var back = utm.XY2LatLon(x + 1000, y);
            Assert.Equal(48, back.Latitude, 3);
            Assert.InRange(Calculations.CalcDistanceMeter(new Coordinate(48, 15), back), 990, 1010);
            Assert.Equal(5316300.2, y, 1);

            var area = utm.ProjectedArea(new LocationArea(48.1, 14.9, 47.9, 15.1));
            Assert.True(area.IsPointIn(y, x, 0));
            Assert.Throws<ArgumentException>(() => new Proj4("+proj=nonsense"));
        }

        [Fact]
        public void CalibrationPointsPlaceTheMapImage()
        {
            var cal = new CalibrationInfo { CalibrationPoints = CalibrationInfo.Create4(new LocationArea(48, 11, 47, 13), 2000, 1000) };
            Assert.True(cal.IsCalibrated);
            Assert.False(new CalibrationInfo().IsCalibrated);

            var interpolation = new CalibrationPointInterpolation(cal, new SimpleLatLon(), "test");
            interpolation.MappixelXY2ProjectionXY(1000, 500, out double lat, out double lon);
            Assert.Equal(47.5, lat, 9);
            Assert.Equal(12, lon, 9);
            interpolation.ProjectionXY2MappixelXY(47.25, 11.5, out double px, out double py);
            Assert.Equal(500, px, 6);
            Assert.Equal(750, py, 6);
        }
    }
}

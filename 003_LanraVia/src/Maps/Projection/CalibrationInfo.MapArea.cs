using System;
using LanraVia.Db;

namespace LanraVia.Maps.Projection
{
    public partial class CalibrationInfo
    {
        /// <summary>
        /// Sets the map's area to the extent in degrees of its picture (corners and edge middles)
        /// as the calibration places it.
        /// </summary>
        public void ComputeMapArea(MapItem map)
        {
            IMapProjection projection = CalMode == CalMode.Simple ? new SimpleLatLon() : new Proj4(this, 0);
            var interpolation = new CalibrationPointInterpolation(this, projection, map.Name);
            double north = double.MinValue, south = double.MaxValue, west = double.MaxValue, east = double.MinValue;
            for (int i = 0; i <= 2; i++)
            {
                for (int j = 0; j <= 2; j++)
                {
                    interpolation.MappixelXY2ProjectionXY(PixelWidth * i / 2d, PixelHeight * j / 2d, out double y, out double x);
                    var position = projection.XY2LatLon(x, y);
                    north = Math.Max(north, position.Latitude);
                    south = Math.Min(south, position.Latitude);
                    west = Math.Min(west, position.Longitude);
                    east = Math.Max(east, position.Longitude);
                }
            }
            map.AreaNorth = north;
            map.AreaSouth = south;
            map.AreaWest = west;
            map.AreaEast = east;
        }
    }
}

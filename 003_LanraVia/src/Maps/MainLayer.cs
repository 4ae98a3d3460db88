using LanraVia.Geo;

namespace LanraVia.Maps
{
    /// <summary>
    /// The layer that gives a map its world: levels, bounds and the mapping between coordinates
    /// and the layer's plane. The defaults take coordinates as plane x/y (longitude/latitude).
    /// </summary>
    public class MainLayer
    {
        public virtual int MinLevel => 0;

        public virtual int MaxLevel => 0;

        public virtual LocationArea Boundingbox => null;

        /// <summary>
        /// The bounds at the deepest level.
        /// </summary>
        public virtual LocationArea MaxLevelBoundingBox => Boundingbox;

        /// <summary>
        /// The coordinate of a plane position (x in Longitude, y in Latitude).
        /// </summary>
        public virtual Coordinate GetCoordinateDown(Coordinate position)
        {
            return position;
        }

        /// <summary>
        /// The plane position of a coordinate, without altitude.
        /// </summary>
        public virtual Coordinate ToCoordinateVoid(Coordinate coordinate)
        {
            return new Coordinate(coordinate.Latitude, coordinate.Longitude, coordinate.Unit);
        }

        public virtual void GetXYFromCoord(Coordinate coordinate, out float x, out float y)
        {
            x = (float)coordinate.Longitude;
            y = (float)coordinate.Latitude;
        }

        public virtual void ToWorld(Coordinate coordinate, out float x, out float y)
        {
            GetXYFromCoord(coordinate, out x, out y);
        }
    }
}

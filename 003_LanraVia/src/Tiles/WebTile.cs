using System;
using LanraVia.Geo;

namespace LanraVia.Tiles
{
    /// <summary>
    /// A tile of the web mercator tile grid (zoom Z, column X from the west, row Y from the
    /// north) with its bounds in degrees.
    /// </summary>
    public class WebTile
    {
        public WebTile(int z, int x, int y)
        {
            Z = z;
            X = x;
            Y = y;
            RecalcBounds();
        }

        public int Z { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public double North { get; private set; }

        public double South { get; private set; }

        public double West { get; private set; }

        public double East { get; private set; }

        /// <summary>
        /// Sets the bounds from Z, X and Y.
        /// </summary>
        public void RecalcBounds()
        {
            WebTiles.FromXyToLatLon(X, Y, Z, out double north, out double west);
            WebTiles.FromXyToLatLon(X + 1, Y + 1, Z, out double south, out double east);
            North = north;
            West = west;
            South = south;
            East = east;
        }

        public LocationArea ToArea()
        {
            return new LocationArea(North, West, South, East) { Level = Z, WebTile = this };
        }

        public override bool Equals(object obj)
        {
            return obj is WebTile t && t.X == X && t.Y == Y && t.Z == Z;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y, Z);
        }

        public override string ToString()
        {
            return Z + "/" + X + "/" + Y;
        }
    }
}

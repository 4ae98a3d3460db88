using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanraVia.Tiles;
using static LanraVia.Geo.Units;

namespace LanraVia.Geo
{
    /// <summary>
    /// A rectangle given by its north, west, south and east bounds, in degrees (latitude and
    /// longitude) or in the unit given by Unit; map tiles carry their zoom level. A new area
    /// without bounds is not defined (IsDef) until it is joined with another.
    /// </summary>
    public partial class LocationArea
    {
        public LocationArea()
        {
            North = South = West = East = double.NaN;
        }

        public LocationArea(double north, double west, double south, double east)
        {
            North = north;
            West = west;
            South = south;
            East = east;
        }

        /// <summary>
        /// The area of the single point.
        /// </summary>
        public LocationArea(Coordinate point)
            : this(point.Latitude, point.Longitude, point.Latitude, point.Longitude)
        {
            Unit = point.Unit;
        }

        /// <summary>
        /// The square of the given half size in metres around the point.
        /// </summary>
        public LocationArea(Coordinate center, double radiusMeter)
            : this(center)
        {
            double dlat = Calculations.MeterToDegree(radiusMeter);
            double cos = Math.Cos(center.Latitude * Math.PI / 180);
            double dlon = cos > 1e-9 ? dlat / cos : 180;
            ExpandDegree(dlon, dlat);
        }

        /// <summary>
        /// The bounding box of the points; not defined when there are none.
        /// </summary>
        public LocationArea(IEnumerable<Coordinate> points)
            : this()
        {
            foreach (var c in points)
                Join(c);
        }

        /// <summary>
        /// The area taking in all the areas; not defined when there are none.
        /// </summary>
        public LocationArea(IEnumerable<LocationArea> areas)
            : this()
        {
            foreach (var a in areas)
                Join(a);
        }

        public LocationArea(LocationArea other)
        {
            North = other.North;
            West = other.West;
            South = other.South;
            East = other.East;
            Unit = other.Unit;
            Level = other.Level;
            Factor = other.Factor;
            Name = other.Name;
            WebTile = other.WebTile;
        }

        #region properties

        public double North { get; set; }

        public double South { get; set; }

        public double West { get; set; }

        public double East { get; set; }

        public eUnits Unit { get; set; } = eUnits.DEGREE;

        /// <summary>
        /// Zoom level of a map tile.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Scale of the tile's image against its area.
        /// </summary>
        public double Factor { get; set; } = 1;

        public string Name { get; set; }

        /// <summary>
        /// The web tile this area is, where it is one.
        /// </summary>
        public WebTile WebTile { get; set; }

        /// <summary>
        /// The projection of a map area's units; null for plain degrees.
        /// </summary>
        public LanraVia.Maps.Projection.IMapProjection Projection { get; set; }

        /// <summary>
        /// Set when the content of the area covers all of it.
        /// </summary>
        public bool FullyCovering { get; set; }

        /// <summary>
        /// Screen position (pixels) of the point the area was made for, e.g. the mouse.
        /// </summary>
        public int Mx { get; set; }

        public int My { get; set; }

        public double Width => East - West;

        public double Height => North - South;

        public bool IsDef => !double.IsNaN(North) && !double.IsNaN(South) && !double.IsNaN(West) && !double.IsNaN(East);

        public bool IsSinglePoint => IsDef && North == South && West == East;

        /// <summary>
        /// True when the degree area spans the whole earth.
        /// </summary>
        public bool IsGlobal => IsDef && Unit == eUnits.DEGREE && Width >= 360 && North >= 85 && South <= -85;

        public static bool IsValid(LocationArea area)
        {
            return area != null && area.IsDef && area.North >= area.South && area.East >= area.West;
        }

        /// <summary>
        /// The whole earth.
        /// </summary>
        public static LocationArea World => new LocationArea(90, -180, -90, 180);

        /// <summary>
        /// The largest image an export may render in one piece, in pixels.
        /// </summary>
        public static LocationArea MaxPixel => new LocationArea(16384, 0, 0, 16384) { Unit = eUnits.Pixel };

        #endregion

        #region points

        public Coordinate Center => new Coordinate((North + South) / 2, (West + East) / 2, Unit);

        public Coordinate Northwest => new Coordinate(North, West, Unit);

        public Coordinate Northeast => new Coordinate(North, East, Unit);

        public Coordinate Southwest => new Coordinate(South, West, Unit);

        public Coordinate Southeast => new Coordinate(South, East, Unit);

        public Coordinate NortCenter => new Coordinate(North, (West + East) / 2, Unit);

        public Coordinate SouthCenter => new Coordinate(South, (West + East) / 2, Unit);

        public Coordinate WestCenter => new Coordinate((North + South) / 2, West, Unit);

        public Coordinate EastCenter => new Coordinate((North + South) / 2, East, Unit);

        #endregion

        #region size in metres

        /// <summary>
        /// East-west extent in metres, at the middle latitude for degree areas.
        /// </summary>
        public double WidthInMeter
        {
            get
            {
                if (Unit != eUnits.DEGREE)
                    return Width;
                return Width * Calculations.MeterPerDegree * Math.Cos((North + South) / 2 * Math.PI / 180);
            }
        }

        public double HeightInMeter => Unit == eUnits.DEGREE ? Height * Calculations.MeterPerDegree : Height;

        /// <summary>
        /// The distance from the north-west to the south-east corner in metres.
        /// </summary>
        public double DiagonalInMeter => Unit == eUnits.DEGREE ? Calculations.CalcDistanceMeter(Northwest, Southeast) : Math.Sqrt(Width * Width + Height * Height);

        public double GetWidth()
        {
            return WidthInMeter;
        }

        public bool IsSameSize(double width, double height)
        {
            return Math.Abs(Width - width) < 1e-9 && Math.Abs(Height - height) < 1e-9;
        }

        #endregion

        #region containment

        /// <summary>
        /// True when the point lies in the area widened by the tolerance (in the area's unit).
        /// </summary>
        public bool IsPointIn(double latitude, double longitude, double tolerance)
        {
            return IsDef
                && latitude <= North + tolerance && latitude >= South - tolerance
                && longitude >= West - tolerance && longitude <= East + tolerance;
        }

        public bool IsPointIn(Coordinate point, double tolerance)
        {
            return point != null && IsPointIn(point.Latitude, point.Longitude, tolerance);
        }

        /// <summary>
        /// True when the two areas share at least a point.
        /// </summary>
        public bool IsIntersecting(LocationArea other)
        {
            if (other == null || !IsDef || !other.IsDef)
                return false;
            return West <= other.East && East >= other.West && South <= other.North && North >= other.South;
        }

        /// <summary>
        /// True when this area lies wholly in the other.
        /// </summary>
        public bool IsFullyIn(LocationArea outer)
        {
            if (outer == null || !IsDef || !outer.IsDef)
                return false;
            return North <= outer.North && South >= outer.South && West >= outer.West && East <= outer.East;
        }

        /// <summary>
        /// The common part of the two areas; null when they do not intersect.
        /// </summary>
        public LocationArea Intersection(LocationArea other)
        {
            if (!IsIntersecting(other))
                return null;
            return new LocationArea(Math.Min(North, other.North), Math.Max(West, other.West), Math.Max(South, other.South), Math.Min(East, other.East)) { Unit = Unit };
        }

        #endregion

        #region changing

        /// <summary>
        /// Grows this area to take in the other.
        /// </summary>
        public void Join(LocationArea other)
        {
            if (other == null || !other.IsDef)
                return;
            if (!IsDef)
            {
                North = other.North;
                South = other.South;
                West = other.West;
                East = other.East;
                Unit = other.Unit;
                return;
            }
            North = Math.Max(North, other.North);
            South = Math.Min(South, other.South);
            West = Math.Min(West, other.West);
            East = Math.Max(East, other.East);
        }

        /// <summary>
        /// Grows this area to take in the point.
        /// </summary>
        public void Join(Coordinate point)
        {
            if (point != null && !double.IsNaN(point.Latitude) && !double.IsNaN(point.Longitude))
                Join(new LocationArea(point));
        }

        /// <summary>
        /// A new area taking in both.
        /// </summary>
        public LocationArea Union(LocationArea other)
        {
            var result = Clone();
            result.Join(other);
            return result;
        }

        public LocationArea Clone()
        {
            return new LocationArea(this) { FullyCovering = FullyCovering, Mx = Mx, My = My };
        }

        /// <summary>
        /// Widens each side by the amounts (in the area's unit): west and east by dWidth, north
        /// and south by dHeight.
        /// </summary>
        public void ExpandDegree(double dWidth, double dHeight)
        {
            North += dHeight;
            South -= dHeight;
            West -= dWidth;
            East += dWidth;
        }

        public void ExpandDegree(double d)
        {
            ExpandDegree(d, d);
        }

        /// <summary>
        /// A new area of the same centre, its width and height times the factor; clipped to the
        /// earth when clip is set.
        /// </summary>
        public LocationArea Scale(double factor, bool clip)
        {
            var result = Clone();
            result.ExpandDegree(Width * (factor - 1) / 2, Height * (factor - 1) / 2);
            if (clip)
                result.Clip();
            return result;
        }

        /// <summary>
        /// Cuts a degree area to the earth's bounds.
        /// </summary>
        public void Clip()
        {
            if (Unit != eUnits.DEGREE || !IsDef)
                return;
            North = Math.Min(90, Math.Max(-90, North));
            South = Math.Min(90, Math.Max(-90, South));
            West = Math.Min(180, Math.Max(-180, West));
            East = Math.Min(180, Math.Max(-180, East));
        }

        #endregion

        #region tiles

        LocationArea Quad(bool north, bool west)
        {
            double midLat = (North + South) / 2;
            double midLon = (West + East) / 2;
            return new LocationArea(north ? North : midLat, west ? West : midLon, north ? midLat : South, west ? midLon : East)
            {
                Unit = Unit,
                Level = Level + 1,
                Factor = Factor
            };
        }

        public LocationArea QuadNorthWest => Quad(true, true);

        public LocationArea QuadNorthEast => Quad(true, false);

        public LocationArea QuadSouthWest => Quad(false, true);

        public LocationArea QuadSouthEast => Quad(false, false);

        /// <summary>
        /// The four quarters, one level deeper: north-west, north-east, south-west, south-east.
        /// </summary>
        public LocationArea[] Quads => new[] { QuadNorthWest, QuadNorthEast, QuadSouthWest, QuadSouthEast };

        /// <summary>
        /// The squares of the given size on the grid through 0/0 that this area touches.
        /// </summary>
        public List<LocationArea> GetTilesAtSize(double size)
        {
            var tiles = new List<LocationArea>();
            if (!IsDef || size <= 0)
                return tiles;
            long x0 = (long)Math.Floor(West / size);
            long x1 = (long)Math.Ceiling(East / size);
            long y0 = (long)Math.Floor(South / size);
            long y1 = (long)Math.Ceiling(North / size);
            if (x1 == x0)
                x1++;
            if (y1 == y0)
                y1++;
            for (long y = y1 - 1; y >= y0; y--)
                for (long x = x0; x < x1; x++)
                    tiles.Add(new LocationArea((y + 1) * size, x * size, y * size, (x + 1) * size) { Unit = Unit, Level = Level });
            return tiles;
        }

        static string Invariant(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// North, west, south and east, as a key.
        /// </summary>
        public string ToStringNWS => $"{Invariant(North)}_{Invariant(West)}_{Invariant(South)}_{Invariant(East)}";

        /// <summary>
        /// Level and bounds, as a key of a tile.
        /// </summary>
        public string LevelKey => Level.ToString(CultureInfo.InvariantCulture) + "_" + ToStringNWS;

        /// <summary>
        /// The bounds for people: corner coordinates for degrees, numbers with the unit otherwise.
        /// </summary>
        public string ToStringInfo
        {
            get
            {
                if (!IsDef)
                    return "";
                if (Unit == eUnits.DEGREE)
                    return Coordinatesystems.ToStringLat(North) + " " + Coordinatesystems.ToStringLon(West) + " - "
                        + Coordinatesystems.ToStringLat(South) + " " + Coordinatesystems.ToStringLon(East);
                return string.Join(" ", new[] { North, West, South, East }.Select(v => v.ToString("0.##", CultureInfo.CurrentCulture))) + " " + Unit;
            }
        }

        #endregion

        public override string ToString()
        {
            return ToStringInfo;
        }
    }
}

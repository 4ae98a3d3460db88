using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Dems
{
    /// <summary>
    /// Digital elevation models: SRTM height files (.hgt, named after their south-west
    /// corner, e.g. N47E011.hgt, 1" or 3" grid of big-endian 16 bit metres), elevations of
    /// points and grids.
    /// </summary>
    public static partial class DemTools
    {
        public const float NoElevation = -32768;

        static string _lastError = "";

        /// <summary>
        /// The problem of the last lookup; empty when there was none.
        /// </summary>
        public static string LastError()
        {
            return _lastError;
        }

        /// <summary>
        /// True for a path or URL of an elevation model file.
        /// </summary>
        public static bool IsDem(string path)
        {
            return !string.IsNullOrEmpty(path) && path.EndsWith(".hgt", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The reader of a model file; null (with LastError) when it cannot be read.
        /// </summary>
        public static IDemReader CreateDemReader(string path)
        {
            try
            {
                _lastError = "";
                if (!IsDem(path))
                    throw new NotSupportedException("Not an elevation model: " + path);
                return new HgtReader(path);
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The elevation at the position from the reader; isDem tells whether the model covers
        /// it. Positions not in degrees are not looked up.
        /// </summary>
        public static double GetSingleAlt(Coordinate position, bool isDegree, IDemReader reader, out bool isDem)
        {
            isDem = false;
            if (reader == null || !isDegree || !Coordinate.IsCoordinateOk(position))
                return 0;
            float alt = reader.GetAlt(position.Latitude, position.Longitude);
            isDem = alt != reader.NO_ELEVATION_VALUE;
            return isDem ? alt : 0;
        }

        /// <summary>
        /// Elevations of a grid of columns x rows points over the area, row by row from the
        /// north, rows evenly spaced in latitude.
        /// </summary>
        public static float[] CalcElevations(LocationArea area, double columns, double rows, IDemReader reader)
        {
            return Grid(area, (int)columns, (int)rows, reader, lat => lat);
        }

        /// <summary>
        /// As CalcElevations, with rows evenly spaced on the web mercator map.
        /// </summary>
        public static float[] CalcElevationsMercator(LocationArea area, double columns, double rows, IDemReader reader)
        {
            double ToY(double lat) => Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360));
            double FromY(double y) => (2 * Math.Atan(Math.Exp(y)) - Math.PI / 2) * 180 / Math.PI;
            double yNorth = ToY(area.North);
            double ySouth = ToY(area.South);
            return Grid(area, (int)columns, (int)rows, reader, lat => FromY(ySouth + (lat - area.South) / (area.North - area.South) * (yNorth - ySouth)));
        }

        static float[] Grid(LocationArea area, int columns, int rows, IDemReader reader, Func<double, double> rowLatitude)
        {
            columns = Math.Max(1, columns);
            rows = Math.Max(1, rows);
            var result = new float[columns * rows];
            for (int r = 0; r < rows; r++)
            {
                double lat = rowLatitude(area.North - (r + 0.5) * area.Height / rows);
                for (int c = 0; c < columns; c++)
                {
                    double lon = area.West + (c + 0.5) * area.Width / columns;
                    result[r * columns + c] = reader.GetAlt(lat, lon);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads an SRTM height file; elevations between the grid points are interpolated.
        /// </summary>
        public class HgtReader : IDemReader
        {
            readonly short[] _heights;
            readonly int _size;
            readonly int _south;
            readonly int _west;
            readonly string _path;

            public HgtReader(string path)
            {
                _path = path;
                string name = Path.GetFileNameWithoutExtension(path).ToUpperInvariant();
                if (name.Length < 7 || (name[0] != 'N' && name[0] != 'S') || (name[3] != 'E' && name[3] != 'W'))
                    throw new FormatException("Height file name must be like N47E011: " + name);
                _south = int.Parse(name.Substring(1, 2), CultureInfo.InvariantCulture) * (name[0] == 'S' ? -1 : 1);
                _west = int.Parse(name.Substring(4, 3), CultureInfo.InvariantCulture) * (name[3] == 'W' ? -1 : 1);

                byte[] bytes = File.ReadAllBytes(path);
                _size = (int)Math.Round(Math.Sqrt(bytes.Length / 2.0));
                if (_size < 2 || _size * _size * 2 != bytes.Length)
                    throw new FormatException("Height file is not a square grid: " + path);
                _heights = new short[_size * _size];
                for (int i = 0; i < _heights.Length; i++)
                    _heights[i] = (short)((bytes[2 * i] << 8) | bytes[2 * i + 1]);
            }

            public float NO_ELEVATION_VALUE => NoElevation;

            public double ColumnWidth => 1.0 / (_size - 1);

            public double RowHeight => 1.0 / (_size - 1);

            /// <summary>
            /// The file as a map over its one-degree tile; the relief layer reads its settings.
            /// </summary>
            public MapItem MapInfo => new MapItem
            {
                Name = Path.GetFileNameWithoutExtension(_path),
                Url = _path,
                AreaNorth = _south + 1,
                AreaSouth = _south,
                AreaWest = _west,
                AreaEast = _west + 1,
                Vecmapsettings = new VecmapSettings()
            };

            float At(int row, int col)
            {
                short h = _heights[row * _size + col];
                return h == short.MinValue ? NoElevation : h;
            }

            public float GetAlt(double latitude, double longitude)
            {
                double y = (_south + 1 - latitude) * (_size - 1);
                double x = (longitude - _west) * (_size - 1);
                if (y < 0 || x < 0 || y > _size - 1 || x > _size - 1)
                    return NoElevation;
                int r0 = Math.Min(_size - 2, (int)y);
                int c0 = Math.Min(_size - 2, (int)x);
                double fy = y - r0;
                double fx = x - c0;
                float h00 = At(r0, c0), h01 = At(r0, c0 + 1), h10 = At(r0 + 1, c0), h11 = At(r0 + 1, c0 + 1);
                if (h00 == NoElevation || h01 == NoElevation || h10 == NoElevation || h11 == NoElevation)
                    return At((int)Math.Round(y), (int)Math.Round(x));
                return (float)((h00 * (1 - fx) + h01 * fx) * (1 - fy) + (h10 * (1 - fx) + h11 * fx) * fy);
            }

            public void Dispose()
            {
            }
        }
    }
}

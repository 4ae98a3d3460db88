using System;
using LanraVia.Db;

namespace LanraVia.Dems
{
    /// <summary>
    /// Elevations of a digital elevation model.
    /// </summary>
    public interface IDemReader : IDisposable
    {
        /// <summary>
        /// The value of points without an elevation.
        /// </summary>
        float NO_ELEVATION_VALUE { get; }

        /// <summary>
        /// Degrees of longitude between two columns.
        /// </summary>
        double ColumnWidth { get; }

        /// <summary>
        /// Degrees of latitude between two rows.
        /// </summary>
        double RowHeight { get; }

        /// <summary>
        /// Elevation in metres at the position; NO_ELEVATION_VALUE outside the model.
        /// </summary>
        float GetAlt(double latitude, double longitude);

        /// <summary>
        /// The model as a map; null where the reader makes none.
        /// </summary>
        MapItem MapInfo => null;
    }
}

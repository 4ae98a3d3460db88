using System;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.MapHelpers;
using SylaNor.Maps.Source;
using InternalLayer = LanraVia.Db.EnumsConsts.InternalLayer;

namespace SylaNor.Maps
{
    /// <summary>
    /// The program's own maps and marks: the empty world, the cursor, the debug tile info and
    /// the internal layers (grid, day and night, weather). Their marks carry a source of their
    /// own, by which they are told from the user's marks.
    /// </summary>
    public static class StandardMaps
    {
        const string InternalSource = "internal:";
        const string EmptyWorldSource = InternalSource + "EmptyWorld";
        const string CursorSource = InternalSource + "Cursor";
        const string DebugInfoSource = InternalSource + "DebugTileInfo";
        const string MyLocationSource = InternalSource + "MyLocation";

        static IMarkEx _emptyWorld;
        static IMarkEx _debugTileInfo;
        static WaypointEx _cursorMarkInMap;

        /// <summary>
        /// A map without content, the basemap when no map is open.
        /// </summary>
        public static IMarkEx EmptyWorld
        {
            get
            {
                if (_emptyWorld == null)
                    _emptyWorld = new MapEx(new MapItem { Name = "Empty world", Url = EmptyWorldSource, Source = EmptyWorldSource }, null);
                return _emptyWorld;
            }
        }

        /// <summary>
        /// The layer that writes the tile numbers into the map.
        /// </summary>
        public static IMarkEx DebugTileInfo
        {
            get
            {
                if (_debugTileInfo == null)
                    _debugTileInfo = new DrawingEx(new Drawing { Name = "Debug tile info", Source = DebugInfoSource });
                return _debugTileInfo;
            }
        }

        /// <summary>
        /// The mark that shows the cursor in the map.
        /// </summary>
        public static WaypointEx CursorMarkInMap
        {
            get
            {
                if (_cursorMarkInMap == null)
                    _cursorMarkInMap = new WaypointEx(new Waypoint { Name = "Cursor", Source = CursorSource }, null);
                return _cursorMarkInMap;
            }
        }

        /// <summary>
        /// A new mark that shows the user's position in a map.
        /// </summary>
        public static WaypointEx CreateMyLocationMark()
        {
            return new WaypointEx(new Waypoint { Name = "My location", Source = MyLocationSource }, null);
        }

        static string SourceOf(object mark)
        {
            return (mark as IMark)?.Source as string;
        }

        public static bool IsInternal(object mark)
        {
            var source = SourceOf(mark);
            return source != null && source.StartsWith(InternalSource, StringComparison.Ordinal);
        }

        public static bool IsInternalLayer(object mark, InternalLayer layer)
        {
            return SourceOf(mark) == InternalSource + layer;
        }

        public static bool IsEmptyWorld(object mark) => SourceOf(mark) == EmptyWorldSource;

        public static bool IsCursor(object mark) => SourceOf(mark) == CursorSource;

        public static bool IsDebugInfo(object mark) => SourceOf(mark) == DebugInfoSource;

        /// <summary>
        /// Internal marks the project manager lists: all but the cursor and the debug info.
        /// </summary>
        public static bool InternalIncludePm(object mark)
        {
            return IsInternal(mark) && !IsCursor(mark) && !IsDebugInfo(mark);
        }

        /// <summary>
        /// Highlights the layers of the active map window whose area lies within the radius
        /// (degrees) of the position, and takes the highlight from the others.
        /// </summary>
        public static void HighlightMarkAt(Coordinate position, double radiusDegree)
        {
            var control = BelviVo.QvxApp.MapsManager?.Active?._mapControlQvm3?.PerformCommand(Commands.GetMapForm) as IMapControlQvx1;
            if (control == null || !Coordinate.IsCoordinateOk(position))
                return;
            foreach (var layer in control.Layer)
            {
                var area = layer.MarkEx?.BoundingBox;
                bool hit = area != null && !IsInternal(layer.MarkEx.Mark) && area.IsPointIn(position, radiusDegree);
                MapSourceExtensions.SetHighlighted(layer, hit);
            }
        }
    }
}

using System;

namespace LanraVia.Db
{
    public class EnumsConsts
    {
        /// <summary>
        /// The name of the datatype, in plural for a table or a set of records.
        /// </summary>
        public static string DatatypeToString(eDatatypes a_datatype, bool a_plural)
        {
            switch (a_datatype)
            {
                case eDatatypes.Waypoint: return a_plural ? nameof(eDatatypes.Waypoints) : nameof(eDatatypes.Waypoint);
                case eDatatypes.Route: return a_plural ? nameof(eDatatypes.Routes) : nameof(eDatatypes.Route);
                case eDatatypes.Track: return a_plural ? nameof(eDatatypes.Tracks) : nameof(eDatatypes.Track);
                case eDatatypes.Map: return a_plural ? nameof(eDatatypes.Maps) : nameof(eDatatypes.Map);
                case eDatatypes.Photo: return a_plural ? nameof(eDatatypes.Photos) : nameof(eDatatypes.Photo);
                case eDatatypes.Drawing: return a_plural ? nameof(eDatatypes.DRAWINGS) : nameof(eDatatypes.Drawing);
                case eDatatypes.Project: return a_plural ? nameof(eDatatypes.PROJECTS) : nameof(eDatatypes.Project);
                case eDatatypes.Database: return a_plural ? nameof(eDatatypes.Databases) : nameof(eDatatypes.Database);
                case eDatatypes.Area: return a_plural ? nameof(eDatatypes.Areas) : nameof(eDatatypes.Area);
                case eDatatypes.TrackPoint: return a_plural ? nameof(eDatatypes.Trackpoints) : nameof(eDatatypes.TrackPoint);
                case eDatatypes.RoutePoint: return a_plural ? nameof(eDatatypes.Routepoints) : nameof(eDatatypes.RoutePoint);
                case eDatatypes.Tile: return a_plural ? nameof(eDatatypes.Tiles) : nameof(eDatatypes.Tile);
                case eDatatypes.Mark: return a_plural ? nameof(eDatatypes.Marks) : nameof(eDatatypes.Mark);
                default: return a_datatype.ToString();
            }
        }

        /// <summary>
        /// A datatype a package may hold for which the program has no table yet.
        /// </summary>
        public static bool PackageAndIsComingSoon(eDatatypes a_datatype)
        {
            return a_datatype != eDatatypes.None && !ViewModel.HasTableFor(a_datatype);
        }

        public enum InternalLayer
        {
            DayNightTerminator,
            MapGrid,
            Vbo,
            WeatherIcons
        }

        /// <summary>
        /// The kinds of data. Each kind of record has its own bit, so a set of kinds is a
        /// combination; names that stand for the same kind (plural, other spelling, the GPX or
        /// file-type name) have the same value.
        /// </summary>
        [Flags]
        public enum eDatatypes : long
        {
            None = 0,
            NONE = None,
            Null = None,
            Undefined = None,
            Default = None,

            Map = 1L << 0,
            MAPEX = Map,
            Maps = Map,
            MAP = Map,
            WorldMap = Map,
            Route = 1L << 1,
            ROUTEEX = Route,
            Routes = Route,
            ROUTES = Route,
            route = Route,
            rte = Route,
            DT_ROUTE = Route,
            ROUTELIST = Route,
            GpxRoute = Route,
            Track = 1L << 2,
            TRACKEX = Track,
            Tracks = Track,
            TRACKS = Track,
            track = Track,
            trk = Track,
            TRACKList = Track,
            gpxtracks = Track,
            GpxTrack = Track,
            Waypoint = 1L << 3,
            WAYPOINTEX = Waypoint,
            Waypoints = Waypoint,
            waypoint = Waypoint,
            waypoints = Waypoint,
            wpt = Waypoint,
            GpxWaypoint = Waypoint,
            Photo = 1L << 4,
            Photos = Photo,
            Picture = Photo,
            Gallery = Photo,
            Drawing = 1L << 5,
            DRAWINGS = Drawing,
            DRAWINGLIST = Drawing,
            Erx_ezDrawings = Drawing,
            Project = 1L << 6,
            PROJECTS = Project,
            PROJECTLIST = Project,
            Erx_ezProjectStructure = Project,
            ProjParams = 1L << 7,
            Database = 1L << 8,
            Databases = Database,
            DT_DATABASE = Database,
            DbFile = Database,
            Folders = 1L << 9,
            DT_FOLDER = Folders,
            /// <summary>Areas (polygons); the raw value 1024 of the map's mark filter.</summary>
            Polygons = 1L << 10,
            Area = Polygons,
            Areas = Polygons,
            GeoArea = Polygons,
            VectorAreas = Polygons,
            Connection = 1L << 11,
            RoutePoint = 1L << 12,
            Routepoints = RoutePoint,
            routewaypoints = RoutePoint,
            TrackPoint = 1L << 13,
            Trackpoint = TrackPoint,
            Trackpoints = TrackPoint,
            GpxTrackpoint = TrackPoint,
            Poi = 1L << 14,
            GrmPointOfinterest = Poi,
            Label = 1L << 15,
            Line = 1L << 16,
            Polyline = Line,
            VectorLines = Line,
            MarkerLine = Line,
            MarkerLine_Case_GeoArea = Line | Polygons,
            LineRect = 1L << 17,
            Points = 1L << 18,
            VectorPoints = Points,
            VectorSegments = 1L << 19,
            VectorMultiSegments = VectorSegments,
            VectorTracks = VectorSegments,
            VectorLayer = 1L << 20,
            Marklayer = VectorLayer,
            OsmWay = 1L << 21,
            OsmRelation = 1L << 22,
            Tile = 1L << 23,
            Tiles = Tile,
            SharedLocations = 1L << 24,
            Shares = SharedLocations,
            GpsOnline = 1L << 25,
            Gps = GpsOnline,
            Datatype_Devices = GpsOnline,
            Internals = 1L << 26,
            TPRegionItem = 1L << 27,
            Region = TPRegionItem,
            ProjItemFolder = 1L << 28,
            /// <summary>A link in a project: no bit is left, so the folder's bit with that of connections.</summary>
            ProjItemLink = ProjItemFolder | Connection,
            GrmMedia = 1L << 29,
            GrmCategory = 1L << 30,
            Other = 1L << 31,
            Uncategorized = Other,
            Mark = 1L << 32,
            Marks = Mark,
            ImageLink = 1L << 33,
            SpecImageOverlay = 1L << 34,
            Download = 1L << 35,
            LogTrack = 1L << 36,
            CacheSqliteGpx = 1L << 37,
            _SpecLatLonCacheLocal = 1L << 38,
            _SpecXyCacheLocal = 1L << 39,
            Dem2 = 1L << 40,
            Proj = 1L << 41,
            DataImport = 1L << 42,
            Research = 1L << 43,
            Trace = 1L << 44,
            Hint = 1L << 45,
            Qmp = 1L << 46,
            Files = 1L << 47,
            Excel = 1L << 48,
            Pdf = 1L << 49,
            FtpPass = 1L << 50,
            REMOTE_CMD = 1L << 51,
            ProtoData = 1L << 52,
            LocationArea = 1L << 53,
            raster = 1L << 54,
            eProperties = 1L << 55,
            ePropertyParameter = 1L << 56,
            eexpression = 1L << 57,
            DT_INFO = 1L << 58,
            DT_REAL = 1L << 59,
            DT_PREDEFINED = 1L << 60,
            GEOMETRY = 1L << 61,
            GEOGRAPHY = 1L << 62,
            NUMERIC = DT_REAL,
            STRING = DT_INFO,
            BINARY = 1L << 63,

            /// <summary>The kinds of records a user keeps in a database.</summary>
            AllMarks = Waypoint | Route | Track | Photo | Drawing | Map | Project,
            /// <summary>The kinds drawn as a marker at one point.</summary>
            AnyMarker = Waypoint | Photo | Poi | Points | Label,
            All = ~0L
        }

        /// <summary>
        /// The statistic values a track or route label can show.
        /// </summary>
        [Flags]
        public enum eStatisticFlags
        {
            Area = 1 << 0,
            CountPoints = 1 << 1,
            Duration = 1 << 2,
            Length = 1 << 3
        }

        /// <summary>
        /// Flags of a route waypoint: a shape point comes from the routing, a station was set by
        /// the user.
        /// </summary>
        [Flags]
        public enum RouteFlags
        {
            Station = 0,
            Shape = 1 << 0,
            IntermediatePoint = 1 << 1,
            StartpointRoundtrip = 1 << 2
        }

        [Flags]
        public enum eFlagsStyle
        {
            ArrowsForward = 1 << 0,
            Breaks = 1 << 1,
            Dashed = 1 << 2,
            Track = 1 << 3,
            WayPoints = 1 << 4,
            YellowJam = 1 << 5,
            FirstColorFromSegmentAlt = 1 << 6,
            FirstColorFromSegmentSpeedKmH = 1 << 7,
            FirstColorFromSegmentCadenz = 1 << 8,
            FirstColorFromSegmentHeartbeats = 1 << 9,
            FirstColorFromSegmentIndex = 1 << 10,
            FirstColorFromSegmentRoadSurface = 1 << 11,
            UseColorFromSegments = 1 << 12
        }
    }
}

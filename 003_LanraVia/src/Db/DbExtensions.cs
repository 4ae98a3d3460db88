using System;
using System.IO;
using System.Linq;
using System.Threading;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// What every record can tell about itself: its parent, whether it is the same as another,
    /// copies of it, ids for new objects.
    /// </summary>
    public static partial class DbExtensions
    {
        private static int _nextId;
        private static readonly Random _random = new Random();

        /// <summary>
        /// A new id, unique while the program runs.
        /// </summary>
        public static int NewNextID => Interlocked.Increment(ref _nextId);

        /// <summary>
        /// A new random id (negative, so it never meets an id of a database).
        /// </summary>
        public static long NewRandomID
        {
            get
            {
                lock (_random)
                    return -1 - (long)(_random.NextDouble() * long.MaxValue);
            }
        }

        /// <summary>
        /// The record is not saved yet.
        /// </summary>
        public static bool IsNewMark(this IMark a_mark)
        {
            return a_mark != null && a_mark.Id == 0;
        }

        /// <summary>
        /// The record is the file of one of the program's standard databases.
        /// </summary>
        public static bool IsStandardDb(this IMark a_mark)
        {
            return a_mark is FileItem file && file.IsStandardDb;
        }

        public static bool Is<T>(this IMark a_mark)
        {
            return a_mark is T;
        }

        /// <summary>
        /// The point as a station of a route.
        /// </summary>
        public static RouteWaypoint ToRwp(this IMark a_mark)
        {
            switch (a_mark)
            {
                case Waypoint w:
                    return w.ToRwp;
                case RouteWaypoint r:
                    return r;
                case IMarkPoint p:
                    return new RouteWaypoint { Name = a_mark.Name, Info = a_mark.Info, Lat = p.Lat, Lon = p.Lon, Alt = p.Alt, Datetime = p.Datetime };
            }
            return null;
        }

        /// <summary>
        /// What the record belongs to: a point its route, track or drawing; a record its table;
        /// a table its database file; a database file its folder. Null for the top.
        /// </summary>
        public static IMarkEx Parent(this IMarkEx a_markex)
        {
            switch (a_markex)
            {
                case TrackpointEx trp:
                    return trp.Parent;
                case RouteWaypointEx rwp:
                    return rwp.Parent;
                case DrawingEntityEx dre:
                    return dre.Parent;
                case CatEx cat:
                    return cat.Viewmodel == null ? null : new FileEx(new FileItem { Source = cat.Viewmodel.Path, Name = cat.Viewmodel.Name, IsStandardDb = cat.Viewmodel.IsStandardDb }, cat.Viewmodel, null);
                case FileEx file:
                    return FolderOf(file.Mark.Source);
                case FolderEx folder:
                    return FolderOf(folder.Mark.Source);
                case null:
                    return null;
            }
            var cat2 = a_markex.Viewmodel?.GetCategorie(a_markex.Mark.IdCat);
            return cat2 == null ? null : new CatEx(cat2, a_markex.Viewmodel);
        }

        private static IMarkEx FolderOf(string a_path)
        {
            string dir = string.IsNullOrEmpty(a_path) ? null : Path.GetDirectoryName(a_path);
            return string.IsNullOrEmpty(dir) ? null : new FolderEx(new FolderItem { Source = dir, Name = Path.GetFileName(dir) }, null);
        }

        /// <summary>
        /// The same record: the same object, or the same id of the same kind in the same
        /// database; files and folders by their path.
        /// </summary>
        public static bool IsSame(this IMarkEx a, IMarkEx b)
        {
            if (ReferenceEquals(a, b) || (a != null && b != null && ReferenceEquals(a.Mark, b.Mark)))
                return true;
            if (a?.Mark == null || b?.Mark == null || a.GetType() != b.GetType())
                return false;
            if (a is FileEx || a is FolderEx || a is ConnectionEx)
                return string.Equals(a.Mark.Source, b.Mark.Source, StringComparison.OrdinalIgnoreCase);
            if (a.Mark.Id == 0 || a.Mark.Id != b.Mark.Id || a.Mark.GetType() != b.Mark.GetType())
                return false;
            return string.Equals(a.Viewmodel?.Path, b.Viewmodel?.Path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both selections hold the same records in the same order.
        /// </summary>
        public static bool IsSame(Selection a, Selection b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null || a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
                if (!a[i].IsSame(b[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// The record belongs to the other one (directly or further up).
        /// </summary>
        public static bool IsChildOf(this IMarkEx a_markex, IMarkEx a_parent)
        {
            if (a_parent == null)
                return false;
            for (var p = a_markex.Parent(); p != null; p = p.Parent())
                if (p.IsSame(a_parent))
                    return true;
            return false;
        }

        /// <summary>
        /// A POI layer (local or online).
        /// </summary>
        public static bool IsPoiSource(this IMarkEx a_markex)
        {
            return a_markex is MapEx map && (map.Mark.IsPoiLayer || map.Mark.IsOnlinePoiLayer);
        }

        public static bool IsSharedLocation(this IMarkEx a_markex)
        {
            return a_markex?.Mark is Waypoint w && w.IsSharedLocation;
        }

        /// <summary>
        /// The record can be changed: it is not saved yet, or its database is writable.
        /// </summary>
        public static bool IsEditable(this IMarkEx a_markex)
        {
            if (a_markex == null || a_markex.Mark is FileItem || a_markex.Mark is FolderItem || a_markex.Mark is Connection)
                return false;
            return a_markex.Viewmodel == null || (!a_markex.Viewmodel.IsReadOnly && !a_markex.Viewmodel.IsDisposed);
        }

        /// <summary>
        /// The connection of a connection or of the top folder of one.
        /// </summary>
        public static Connection Connection(this IMarkEx a_markex)
        {
            return (a_markex?.Mark as Connection) ?? (a_markex?.Mark as FolderItem)?.Connection;
        }

        /// <summary>
        /// The device or storage a file or connection is on, null for local ones.
        /// </summary>
        public static IExternalDataProvider ExternalDataProvider(this IMarkEx a_markex)
        {
            return (a_markex as ConnectionEx)?.ExternalDataProvider ?? (a_markex?.Mark as FileItem)?.ExternalDataProvider;
        }

        /// <summary>
        /// The first point of a route or track.
        /// </summary>
        public static IMarkEx FirstPoint(this IMarkEx a_markex)
        {
            switch (a_markex)
            {
                case RouteEx route when route.RWPs.Count > 0:
                    return new RouteWaypointEx(route.RWPs[0], route);
                case TrackEx track when track.CountPoints() > 0:
                    return new TrackpointEx(track.Points[0], track);
            }
            return null;
        }

        /// <summary>
        /// The last point of a route or track.
        /// </summary>
        public static IMarkEx LastPoint(this IMarkEx a_markex)
        {
            switch (a_markex)
            {
                case RouteEx route when route.RWPs.Count > 0:
                    return new RouteWaypointEx(route.RWPs[route.RWPs.Count - 1], route);
                case TrackEx track when track.CountPoints() > 0:
                    return new TrackpointEx(track.Points[track.Points.Count - 1], track);
            }
            return null;
        }

        /// <summary>
        /// A copy of the record (same id, same database), without its points.
        /// </summary>
        public static IMarkEx FullClone(this IMarkEx a_markex)
        {
            var result = DbHelper.NewMarkEx(a_markex.Mark.Clone, a_markex.Viewmodel, null, null);
            result.Hidden = a_markex.Hidden;
            result.Name2 = a_markex.Name2;
            return result;
        }

        /// <summary>
        /// A copy of the record with copies of its points.
        /// </summary>
        public static IMarkEx FullCloneWithPoints(this IMarkEx a_markex)
        {
            var result = a_markex.FullClone();
            switch (a_markex)
            {
                case TrackEx track:
                    ((TrackEx)result).ClearPoints();
                    foreach (var p in track.Points)
                        ((TrackEx)result).Points.Add(p.Clone);
                    break;
                case RouteEx route:
                    ((RouteEx)result).RWPs = route.RWPs.Select(r => r.Clone).ToList();
                    break;
                case DrawingEx drawing:
                    ((DrawingEx)result).DREs = drawing.DREs.Select(d => d.Clone).ToList();
                    break;
                case ProjectEx project:
                    ((ProjectEx)result).Items = project.Items.Select(i => i.Clone).ToList();
                    break;
            }
            return result;
        }

        /// <summary>
        /// The record as its database holds it now, with its points; a copy when it is not in a
        /// database.
        /// </summary>
        public static IMarkEx FullCloneFromDb(this IMarkEx a_markex)
        {
            var mark = a_markex.Viewmodel == null || a_markex.Mark.Id == 0 ? null : a_markex.Viewmodel.GetMark(a_markex.Mark.Id, a_markex.Datatype);
            if (mark == null)
                return a_markex.FullCloneWithPoints();
            var result = DbHelper.NewMarkEx(mark, a_markex.Viewmodel, null, null);
            result.Hidden = a_markex.Hidden;
            return result;
        }

        /// <summary>
        /// The name of the table the record is in, or goes to (Name2); the name of its datatype
        /// when it has none.
        /// </summary>
        public static string GetCatName2(this IMarkEx a_markex)
        {
            if (!string.IsNullOrEmpty(a_markex.Name2))
                return a_markex.Name2;
            var cat = a_markex.Viewmodel?.GetCategorie(a_markex.Mark.IdCat);
            return cat != null ? cat.Name : EnumsConsts.DatatypeToString(a_markex.Datatype, true);
        }

        /// <summary>
        /// The name of the database of the record (file name, or with a_path the path); empty
        /// when it has none.
        /// </summary>
        public static string GetDatabaseName(this IMarkEx a_markex, bool a_path)
        {
            var vm = a_markex?.Viewmodel;
            if (vm != null)
                return a_path ? vm.Path : vm.Name;
            if (a_markex is FileEx file)
                return a_path ? file.Mark.Source : file.Mark.Name;
            return "";
        }

        /// <summary>
        /// The map of a map record, null for other records.
        /// </summary>
        public static MapItem GetMapItem(this IMarkEx a_markex)
        {
            return a_markex?.Mark as MapItem;
        }

        public static string UidString(this IMarkEx a_markex)
        {
            return UID.Create(a_markex).ToString();
        }

        /// <summary>
        /// A tour found online of which only the summary is loaded: its points must be
        /// downloaded from its source.
        /// </summary>
        public static bool IsTourNeedFullDownload(this IMarkEx a_markex)
        {
            string source = a_markex?.Mark?.Source;
            if (source == null || !source.Contains("://"))
                return false;
            return (a_markex is TrackEx track && track.CountPoints() == 0) || (a_markex is RouteEx route && route.RWPs.Count == 0);
        }
    }
}

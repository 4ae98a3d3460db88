using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    public static class DbHelper
    {
        /// <summary>
        /// The record as the program works with it: the IMarkEx of its kind. A point gets its
        /// route, track or drawing from a_parent.
        /// </summary>
        public static IMarkEx NewMarkEx(IMark a_mark, ViewModel a_viewmodel = null, IDbOperations a_dbOperations = null, IMarkEx a_parent = null)
        {
            switch (a_mark)
            {
                case Waypoint w: return new WaypointEx(w, a_viewmodel);
                case Route r: return new RouteEx(r, a_viewmodel);
                case Track t: return new TrackEx(t, a_viewmodel);
                case MapItem m: return new MapEx(m, a_viewmodel);
                case Photo p: return new PhotoEx(p, a_viewmodel);
                case Drawing d: return new DrawingEx(d, a_viewmodel);
                case Project p: return new ProjectEx(p, a_viewmodel);
                case Categorie c: return new CatEx(c, a_viewmodel);
                case FolderItem f: return new FolderEx(f, a_dbOperations);
                case FileItem f: return new FileEx(f, a_viewmodel, a_dbOperations);
                case Connection c: return new ConnectionEx(c);
                case Trackpoint p: return new TrackpointEx(p, a_parent as TrackEx);
                case RouteWaypoint p: return new RouteWaypointEx(p, a_parent as RouteEx);
                case DrawingEntity e: return new DrawingEntityEx(e, a_parent as DrawingEx);
                case null: return null;
            }
            return new PoiMarkEx(a_mark, a_viewmodel);
        }

        /// <summary>
        /// The datatype of the record.
        /// </summary>
        public static eDatatypes Datatype(IMark a_mark)
        {
            return NewMarkEx(a_mark)?.Datatype ?? eDatatypes.None;
        }

        /// <summary>
        /// What the record belongs to (the route or track of a point...).
        /// </summary>
        public static IMarkEx GetParent(IMarkEx a_markex)
        {
            return a_markex.Parent();
        }

        /// <summary>
        /// A new record of the table's datatype in the table.
        /// </summary>
        public static IMark NewMark(Categorie a_cat, string a_name)
        {
            Type type = ViewModel.TableTypeOf(a_cat?.Datatype ?? eDatatypes.None);
            if (type == null)
                return null;
            var mark = (IMark)Activator.CreateInstance(type);
            mark.Name = a_name;
            mark.IdCat = a_cat.Id;
            return mark;
        }

        /// <summary>
        /// The name of a new record of the datatype.
        /// </summary>
        public static string NewRecord(eDatatypes a_datatype)
        {
            return EnumsConsts.DatatypeToString(a_datatype, false) + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// The name of a new table of the datatype.
        /// </summary>
        public static string NewTableName(eDatatypes a_datatype)
        {
            return EnumsConsts.DatatypeToString(a_datatype, true);
        }

        /// <summary>
        /// Gives a record the id of a record of the same name in its table, so that saving it
        /// overwrites that one.
        /// </summary>
        public static void NewMarkOverwriteIfExist(IMarkEx a_markex)
        {
            var existing = a_markex.Viewmodel?.FindFirstMark(a_markex.Mark.Name, a_markex.Datatype, a_markex.Mark.IdCat);
            if (existing != null)
                a_markex.Mark.Id = existing.Id;
        }

        /// <summary>
        /// Names a new waypoint at the GPS position by the format: $n the number, $s the share id,
        /// $d the date, $t the time. In mode 0 the number is used up here, in mode 1 it is used up
        /// when the waypoint is shown, in mode 2 the name is the date and time. Returns the next
        /// number.
        /// </summary>
        public static Task<int> SetNewWpName(Waypoint a_wp, int a_mode, int a_nextNumber, string a_format, string a_shareId)
        {
            var now = DateTime.Now;
            string format = a_mode == 2 || string.IsNullOrEmpty(a_format) ? "$d $t" : a_format;
            a_wp.Name = format.Replace("$n", a_nextNumber.ToString()).Replace("$s", a_shareId ?? "")
                .Replace("$d", now.ToString("yyyy-MM-dd")).Replace("$t", now.ToString("HH:mm:ss")).Trim();
            if (string.IsNullOrEmpty(a_wp.Name))
                a_wp.Name = a_nextNumber.ToString();
            return Task.FromResult(a_mode == 0 && format.Contains("$n") ? a_nextNumber + 1 : a_nextNumber);
        }

        /// <summary>
        /// The count and the datatype, e.g. "3 Waypoints".
        /// </summary>
        public static string CountRecords(eDatatypes a_datatype, int a_count)
        {
            return a_count + " " + EnumsConsts.DatatypeToString(a_datatype, a_count != 1);
        }

        public static string DatatypeToString(eDatatypes a_datatype)
        {
            return EnumsConsts.DatatypeToString(a_datatype, false);
        }

        /// <summary>
        /// The names of the datatypes of a set, e.g. "Waypoints, Tracks".
        /// </summary>
        public static string DatatypesToString(eDatatypes a_datatypes)
        {
            if (a_datatypes == eDatatypes.None || ViewModel.HasTableFor(a_datatypes))
                return EnumsConsts.DatatypeToString(a_datatypes, true);
            var parts = Enumerable.Range(0, 64).Select(i => (eDatatypes)(1L << i)).Where(d => (a_datatypes & d) != 0 && ViewModel.HasTableFor(d));
            return string.Join(", ", parts.Select(d => EnumsConsts.DatatypeToString(d, true)));
        }

        /// <summary>
        /// The name (or path) of the database of the record.
        /// </summary>
        public static string GetDatabaseName(IMarkEx a_markex, bool a_path)
        {
            return a_markex?.GetDatabaseName(a_path) ?? "";
        }

        /// <summary>
        /// The title of the dialog that saves the selection as new records.
        /// </summary>
        public static string SaveAsNewString(Selection a_selection)
        {
            return DatatypeToString(a_selection.Datatype) + ": " + a_selection;
        }

        /// <summary>
        /// A mark the program uses internally (flag bit 31) at one point, such as the cursor.
        /// </summary>
        public static bool IsInternalCursor(IMark a_mark)
        {
            return a_mark is IMarkPoint && (a_mark.Flags & int.MinValue) != 0;
        }

        public static bool IsZipfile(string a_file)
        {
            return StartsWith(a_file, new byte[] { 0x50, 0x4B, 0x03, 0x04 });
        }

        /// <summary>
        /// A SQLite database file.
        /// </summary>
        public static bool IsDbFile(string a_file)
        {
            return StartsWith(a_file, Encoding.ASCII.GetBytes("SQLite format 3\0"));
        }

        /// <summary>
        /// A package: a zip file under an extension of its own.
        /// </summary>
        public static bool IsPackageFile(string a_file)
        {
            return IsZipfile(a_file) && !string.Equals(Path.GetExtension(a_file), ".zip", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A routing data file of the offline router (.qmr).
        /// </summary>
        public static bool IsRoutingFile(string a_file)
        {
            return LanraVia.Navi.RouterDbFactory.IsRouterDb(a_file) && File.Exists(a_file);
        }

        private static bool StartsWith(string a_file, byte[] a_signature)
        {
            if (!File.Exists(a_file))
                return false;
            var head = new byte[a_signature.Length];
            using (var stream = File.OpenRead(a_file))
            {
                if (stream.Read(head, 0, head.Length) != head.Length)
                    return false;
            }
            return head.SequenceEqual(a_signature);
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// Where a record is: its database (Path), datatype and id, and the id of its table or of the
    /// record it belongs to (IdCat). A table has id 0; a database file has the datatype Database,
    /// a folder Folders. Kept as text: path|datatype|id|idcat.
    /// </summary>
    public class UID
    {
        public string Path { get; set; }
        public eDatatypes Datatype { get; set; }
        public int Id { get; set; }
        public int IdCat { get; set; }
        public string Name { get; set; }

        public bool IsValid => !string.IsNullOrEmpty(Path);

        public static UID Create(IMarkEx a_markex)
        {
            switch (a_markex)
            {
                case null:
                    return new UID();
                case FileEx file:
                    return new UID { Path = file.Mark.Source, Datatype = eDatatypes.Database, Name = file.Mark.Name };
                case FolderEx folder:
                    return new UID { Path = folder.Mark.Source, Datatype = eDatatypes.Folders, Name = folder.Mark.Name };
                case ConnectionEx connection:
                    return new UID { Path = connection.Mark.Source, Datatype = eDatatypes.Connection, Name = connection.Mark.Name };
                case CatEx cat:
                    return new UID { Path = cat.Viewmodel?.Path, Datatype = cat.Datatype, IdCat = cat.Mark.Id, Name = cat.Mark.Name };
                case TrackpointEx trp:
                    return new UID { Path = trp.Viewmodel?.Path, Datatype = eDatatypes.TrackPoint, Id = trp.Mark.Id, IdCat = trp.Parent?.Mark.Id ?? 0, Name = trp.Mark.Name };
                case RouteWaypointEx rwp:
                    return new UID { Path = rwp.Viewmodel?.Path, Datatype = eDatatypes.RoutePoint, Id = rwp.Mark.Id, IdCat = rwp.Parent?.Mark.Id ?? 0, Name = rwp.Mark.Name };
                case DrawingEntityEx dre:
                    return new UID { Path = dre.Viewmodel?.Path, Datatype = eDatatypes.LineRect, Id = dre.Mark.Id, IdCat = dre.Parent?.Mark.Id ?? 0, Name = dre.Mark.Name };
            }
            return new UID { Path = a_markex.Viewmodel?.Path, Datatype = a_markex.Datatype, Id = a_markex.Mark.Id, IdCat = a_markex.Mark.IdCat, Name = a_markex.Mark.Name };
        }

        /// <summary>
        /// The UID of its text (ToString or ToStringRelativePath); an invalid UID for a text that
        /// is none.
        /// </summary>
        public static UID Create(string a_uid, IDbOperations a_dbOperations)
        {
            var parts = (a_uid ?? "").Split('|');
            if (parts.Length < 4 || !long.TryParse(parts[1], out long datatype))
                return new UID();
            return new UID
            {
                Path = Rootfolder.ToRealPath(parts[0]),
                Datatype = (eDatatypes)datatype,
                Id = int.Parse(parts[2], CultureInfo.InvariantCulture),
                IdCat = int.Parse(parts[3], CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// The UID of what the record belongs to: its table, the record of a point, the database
        /// of a table, the folder of a database.
        /// </summary>
        public UID Parent
        {
            get
            {
                if (!IsValid)
                    return null;
                switch (Datatype)
                {
                    case eDatatypes.TrackPoint:
                        return new UID { Path = Path, Datatype = eDatatypes.Track, Id = IdCat };
                    case eDatatypes.RoutePoint:
                        return new UID { Path = Path, Datatype = eDatatypes.Route, Id = IdCat };
                    case eDatatypes.LineRect:
                        return new UID { Path = Path, Datatype = eDatatypes.Drawing, Id = IdCat };
                    case eDatatypes.Database:
                    case eDatatypes.Folders:
                        string dir = System.IO.Path.GetDirectoryName(Path);
                        return string.IsNullOrEmpty(dir) ? null : new UID { Path = dir, Datatype = eDatatypes.Folders };
                    case eDatatypes.Connection:
                        return null;
                }
                if (Id == 0)
                    return new UID { Path = Path, Datatype = eDatatypes.Database };
                return new UID { Path = Path, Datatype = Datatype, IdCat = IdCat };
            }
        }

        public bool IsEqual(UID a_other)
        {
            return a_other != null && Datatype == a_other.Datatype && Id == a_other.Id && IdCat == a_other.IdCat
                && string.Equals(Path, a_other.Path, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsChildOf(UID a_parent)
        {
            for (var p = Parent; p != null; p = p.Parent)
                if (p.IsEqual(a_parent))
                    return true;
            return false;
        }

        public override string ToString()
        {
            return ToString(Path);
        }

        /// <summary>
        /// The text with the path relative to the home folder.
        /// </summary>
        public string ToStringRelativePath(IDbOperations a_dbOperations)
        {
            return ToString(Rootfolder.ToQvmPath(Path));
        }

        private string ToString(string a_path)
        {
            return string.Join("|", a_path, ((long)Datatype).ToString(CultureInfo.InvariantCulture), Id.ToString(CultureInfo.InvariantCulture), IdCat.ToString(CultureInfo.InvariantCulture));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// The standard databases of the program and their standard tables. A standard database
    /// file is named by its kind.
    /// </summary>
    public static class DefaultDbs
    {
        public enum DbType
        {
            DataSources,
            Maps,
            MyLocations,
            Navi,
            Online,
            Poi,
            Qvw,
            TrackView,
            UserInputs,
            ViewModel,
            DTMs,
            WpdMaps
        }

        public enum TableType
        {
            AddressesOsm,
            MyLocations,
            NaviRoutes,
            Overlay,
            Poi,
            Routes
        }

        /// <summary>
        /// The datatype of the records of the standard table.
        /// </summary>
        private static eDatatypes DatatypeOf(TableType a_table)
        {
            switch (a_table)
            {
                case TableType.NaviRoutes:
                case TableType.Routes:
                    return eDatatypes.Route;
                default:
                    return eDatatypes.Waypoint;
            }
        }

        /// <summary>
        /// The standard table (a category not saved yet: name and datatype).
        /// </summary>
        public static Categorie GetTable(TableType a_table)
        {
            return new Categorie { Name = GetTableName(a_table), Datatype = DatatypeOf(a_table) };
        }

        public static string GetTableName(TableType a_table)
        {
            return a_table.ToString();
        }

        /// <summary>
        /// The short name (file name without extension) of the standard database, the datatypes
        /// it holds, the tables it must have and other names its file had.
        /// </summary>
        public static string GetDbNameAndProperties(DbType a_dbType, out eDatatypes a_datatype, out List<Categorie> a_cats, out List<string> a_aliases)
        {
            a_cats = new List<Categorie>();
            a_aliases = new List<string>();
            switch (a_dbType)
            {
                case DbType.MyLocations:
                    a_datatype = eDatatypes.Waypoint;
                    a_cats.Add(GetTable(TableType.MyLocations));
                    break;
                case DbType.Navi:
                    a_datatype = eDatatypes.Route;
                    a_cats.Add(GetTable(TableType.NaviRoutes));
                    break;
                case DbType.Poi:
                    a_datatype = eDatatypes.Waypoint;
                    a_cats.Add(GetTable(TableType.Poi));
                    a_cats.Add(GetTable(TableType.AddressesOsm));
                    break;
                case DbType.TrackView:
                    a_datatype = eDatatypes.Track;
                    a_cats.Add(new Categorie { Name = EnumsConsts.DatatypeToString(eDatatypes.Track, true), Datatype = eDatatypes.Track });
                    break;
                case DbType.UserInputs:
                    a_datatype = eDatatypes.AllMarks;
                    a_cats.Add(GetTable(TableType.Overlay));
                    a_cats.Add(GetTable(TableType.Routes));
                    break;
                case DbType.ViewModel:
                    a_datatype = eDatatypes.Map | eDatatypes.Project;
                    break;
                case DbType.Qvw:
                    a_datatype = eDatatypes.Project;
                    break;
                default:
                    a_datatype = eDatatypes.Map;
                    a_cats.Add(new Categorie { Name = a_dbType.ToString(), Datatype = eDatatypes.Map });
                    break;
            }
            return a_dbType.ToString();
        }
    
        /// <summary>
        /// The standard database whose standard tables include the table; null when it is none
        /// of them or no databases are open.
        /// </summary>
        public static ViewModel StandardDbOf(Categorie a_table)
        {
            if (DefaultTables.DbOperations == null)
                return null;
            foreach (DbType dbType in Enum.GetValues(typeof(DbType)))
            {
                GetDbNameAndProperties(dbType, out _, out List<Categorie> cats, out _);
                if (cats.Any(c => c.Name == a_table.Name && c.Datatype == a_table.Datatype))
                    return DefaultTables.DbOperations.StandardDb(dbType);
            }
            return null;
        }
}
}

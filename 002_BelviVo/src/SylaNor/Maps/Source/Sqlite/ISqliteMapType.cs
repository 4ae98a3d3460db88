using System.Collections.Generic;
using LanraVia.Db;
using SQLite;

namespace SylaNor.Maps.Source.Sqlite
{
    /// <summary>
    /// A kind of map kept in an SQLite file (tile caches, MBTiles, Orux, poi databases).
    /// </summary>
    public interface ISqliteMapType
    {
        SQLiteConnectionEx Connection { set; }

        /// <summary>
        /// Read from the database by Init.
        /// </summary>
        MapItem MapInfo { get; }

        /// <summary>
        /// True if the tables are those of this kind of map.
        /// </summary>
        bool IsType(List<TableItem> tables);

        /// <summary>
        /// Reads the map information from the database.
        /// </summary>
        void Init();
    }
}

/*
 * Identifies which supported map layout a SQLite file holds by testing its table list against each
 * known reader type. Both GetMapInfo and GetTilefromMap go through GetMapType. The matched reader
 * then either builds map metadata or is returned as the tile source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using SQLite;

namespace SylaNor.Maps.Source.Sqlite
{
	public class SqliteMapManager
	{
		public static MapItem GetMapInfo(string path, ReportProgressDelegate progress)
		{
			MapItem map = null;

			// Init runs while this connection is open, and the connection is disposed on return.
			using (var con = new SQLiteConnectionEx(path, true, false))
			{
				var sqliteMapInfo = GetMapType(con);
				if (sqliteMapInfo != null)
				{
					progress("Loading sqlite: " + Path.GetFileName(path), eReportStatus.Start, 0);
					var item = sqliteMapInfo as ISqliteMapType;
					item.Init();
					progress("", eReportStatus.End, 0);
					map = (MapItem)item.MapInfo;
				}
			}
			return map;
		}

		public static Wj.FbB GetTilefromMap(MapItem map)
		{
			// There is no using block here, because a matched reader keeps this connection. The
			// connection is disposed only when no type matches.
			var con = new SQLiteConnectionEx(map.Url, true, false);
			con.AutoClose = true;
			var sqliteMapInfo = GetMapType(con);
			if (sqliteMapInfo != null)
			{
				return sqliteMapInfo as Wj.FbB;
			}
			con.Dispose();
			return null;
		}

		private static object GetMapType(SQLiteConnectionEx db)
		{
			var tables = db.GetTables().ToList();
			// Types are tried in list order and the first one whose IsType accepts the tables
			// wins, so reordering the list changes which reader gets a file.
			var mapTypes = new List<Type> { typeof(OruxmapsTileReader), typeof(QvmdbCacheTileReader), typeof(MapsforgePoisVectorMapSource), typeof(MapboxRasterTileReader) };
			foreach (var t in mapTypes)
			{
				var item = Activator.CreateInstance(t) as ISqliteMapType;
				if (item.IsType(tables))
				{
					item.Connection = db;
					return item;
				}
			}
			return null;
		}

		public static bool IsSqliteDb(string path)
		{
			using (var stream = File.OpenRead(path))
				return CheckDbHeader(stream);
		}
		private static bool CheckDbHeader(Stream stream)
		{
			// A SQLite database file starts with the 15 bytes that spell "SQLite format 3".
			var buffer = new byte[15];
			stream.Read(buffer, 0, 15);
			return (buffer.ByteArrayToString() == "SQLite format 3");
		}
	}
}

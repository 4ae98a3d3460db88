/*
 * Describes an SQLite map package and hands its tile loading to a manager that uses the same
 * connection. Connection must be set before either Init runs. The parameterless Init reads
 * name/value metadata rows into a new MapItem, probes levels 0 to 19 for the zoom range, and then
 * publishes the result through MapInfo. IsType accepts a table list only when it holds both
 * required table names.
 */
using LanraVia;
using LanraVia.Db;
using SQLite;
using System;
using System.Collections.Generic;
using LanraVia.Tiles;
using System.Runtime.CompilerServices;
using System.Linq;
using static Wj.SJ0;

namespace SylaNor.Maps.Source
{
	public class MapboxRasterTileReader : MercatorTileMapSource, Source.Sqlite.ISqliteMapType
	{
         private SQLiteConnectionEx _conn;

        public SQLiteConnectionEx Connection   { private get => _conn; set => _conn = value; }
		private MapItem _mapInfo;

        public MapItem MapInfo   { get => _mapInfo; private set => _mapInfo = value; }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Init()
        {
			string queryMetadata = Q903(23888);
			MapItem m = new MapItem();
			var rows = Connection.QueryVec<MapBoxMeta>(queryMetadata);
			foreach (var row in rows)
			{
				m.Info += string.Format(Q903(21632), row.name, row.value);
				if (row.name == Q903(23936))
				{

					string[] bounds = row.value.Split(',');
					// A value that does not split into exactly four parts leaves the area edges at
					// their MapItem defaults.
					if (bounds.Length == 4)
					{
						m.AreaWest = LanraVia.Geo.Units.StringToDouble(bounds[0]);
						m.AreaSouth = LanraVia.Geo.Units.StringToDouble(bounds[1]);
						m.AreaEast = LanraVia.Geo.Units.StringToDouble(bounds[2]);
						m.AreaNorth = LanraVia.Geo.Units.StringToDouble(bounds[3]);
					}
				}
				else if (row.name == Q903(23952))
				{
					m.Name = row.value;
				}
			}

			bool minZoomFound = false;
			// Only levels 0 to 19 are probed. If no level returns rows, both zoom fields keep
			// their defaults. For example, rows at levels 3, 4 and 7 give a minimum of 3 and a
			// maximum of 7.
			for (int i = 0; i < 20; ++i)
			{
				string query = string.Format(Q903(23964), i);
				long count = Connection.ExecuteScalar<long>(query);


				if (count > 0)
				{
					// The first level with tiles becomes the minimum; each populated level,
					// the first included, overwrites the maximum.
					if (!minZoomFound)
					{
						m.MinZoomLevel = i;
						minZoomFound = true;
					}
					m.MaxZoomLevel = i;
				}
			}

			m.Calibration = LanraVia.Maps.Projection.CalibrationInfo.CreateDontNeedThis();
			m.Info += string.Format(Q903(21632), Q903(21656), m.MinZoomLevel.ToString());
			m.Info += string.Format(Q903(21632), Q903(21684), m.MaxZoomLevel.ToString());
			m.Layer = 10;
			MapInfo = m;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsType(List<SQLite.TableItem> schemae)
        {
			// A list with fewer than two tables cannot hold both names, so it returns false
			// without searching.
			if (schemae.Count >= 2)
				return (schemae.Any(t => t.name == Q903(177880))
					&& schemae.Any(t => t.name == Q903(21752))
				);
			return false;

		}


		[MethodImpl(MethodImplOptions.NoInlining)] public override void Init(IMarkEx mark, IMapControlQvx1 map, ReportProgressDelegate progress)
        {
			// The manager takes the same Connection and progress callback, and it is installed as
			// the loader before base.Init runs.
			MapBoxTileManager manager = new MapBoxTileManager(Connection, progress);
			Setloader(manager);
			base.Init(mark, map, progress);
		}
	}
}

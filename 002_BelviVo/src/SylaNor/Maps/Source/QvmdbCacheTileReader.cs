/*
 * Presents a SQLite tile cache that holds both a tiles and a pois table as a Mercator tile map
 * source. Connection must be set before either Init runs. Init() reads the zoom range and, when
 * the lowest zoom is above 2, turns the tile column and row extent at that zoom into a latitude
 * and longitude area. It then builds MapInfo from the database path, zooms, bounds and a summary
 * text. The Init override builds a WebTileManager on the same connection and hands it to the base
 * source.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using BelviVo;
using SQLite;
using LanraVia.Tiles;
using LanraVia;

namespace SylaNor.Maps.Source
{
	public class QvmdbCacheTileReader : MercatorTileMapSource, Sqlite.ISqliteMapType
	{
		SQLiteConnectionEx db;
		
		public SQLiteConnectionEx Connection
		{
			private get => db;
			set => db= value;
		}

		LanraVia.Db.MapItem mapDef;
		public LanraVia.Db.MapItem MapInfo
		{
			get => mapDef;
			private set => mapDef = value;
		}
		public void Init()
		{
			var min = Connection.ExecuteScalar<int>("SELECT MIN(zoom_level) FROM tiles");
			var max = Connection.ExecuteScalar<int>("SELECT MAX(zoom_level) FROM tiles");
			LanraVia.Db.MapItem mapItem = null;

			var maxLatitude = 0.0;
			var minLatitude = 0.0;
			var maxLongitude = 0.0;
			var minLongitude = 0.0;
			LocationArea area = LocationArea.World;

			// At stored zooms 0 to 2 the area stays LocationArea.World; otherwise the bounds come
			// only from the tiles at the lowest stored zoom.
			if (min > 2)
			{
				var minTileX = Connection.ExecuteScalar<int>("SELECT MIN(tile_column) FROM tiles WHERE zoom_level=" + min.ToString());
				var maxTileX = Connection.ExecuteScalar<int>("SELECT MAX(tile_column) FROM tiles WHERE zoom_level=" + min.ToString());
				var minTileY = Connection.ExecuteScalar<int>("SELECT MIN(tile_row) FROM tiles WHERE zoom_level=" + min.ToString());
				var maxTileY = Connection.ExecuteScalar<int>("SELECT MAX(tile_row) FROM tiles WHERE zoom_level=" + min.ToString());
				WebTiles.FromXyToLatLon(minTileX, minTileY, min, out minLatitude, out minLongitude);
				WebTiles.FromXyToLatLon(maxTileX, maxTileY, min, out maxLatitude, out maxLongitude);

				area = new LocationArea(

					new CoordinateList()
					{   
						new Coordinate(minLatitude,minLongitude),
						new Coordinate(maxLatitude,maxLongitude)
					});
			}

			{ 
				var mapI = new MapItem();
				mapI.Name = Path.GetFileNameWithoutExtension(Connection.DatabasePath); 
				mapI.Url = Connection.DatabasePath; 
				mapI.MinZoomLevel = min;
				mapI.MaxZoomLevel = max;
				mapI.Calibration = CalibrationInfo.CreateDontNeedThis(); 
				mapI.Layer = 10; 
				mapI.AreaNorth = area.North;
				mapI.AreaSouth = area.South;
				mapI.AreaEast = area.East;
				mapI.AreaWest = area.West; 
				mapItem = mapI;
			} 

			using (var viewModel = new ViewModel(Connection))
			{
				// Info starts with the current time, then the path, file size and tile count from
				// GetFileInfo.
				mapItem.Info = DateTime.Now.ToString() + " \r\n " + GetFileInfo(viewModel, false);
			}

			var formatMapItem = "[{0}]\t{1}";
			// Entries are appended with no separator, so min 3 and max 15 add
			// "[CacheZoomMin]\t3[CacheZoom]\t15".
			mapItem.Info += String.Format(formatMapItem, "CacheZoomMin", mapItem.MinZoomLevel.ToString());
			mapItem.Info += String.Format(formatMapItem, "CacheZoom", mapItem.MaxZoomLevel.ToString());

			MapInfo = mapItem; 
		} 

		public static string GetFileInfo(object model, bool pois = false)
		{
			// The cast throws InvalidCastException if model is not a ViewModel.
			var viewModel = (ViewModel)model;
			int count;
			if (pois)
				count = viewModel.CountPois;
			else
				count = viewModel.CountTiles;

			long sizeBytes = QvxApp.FileOperations.GetFileProperties(viewModel.Path).SizeBytes;

			return String.Format("{0}\r\n{1}\t Count = {2} {3}",
				viewModel.Path,
				Units.FormatSizeMem(sizeBytes, default(Units.eSizeUnit), false),
				Units.FormatInt1000(count),
				pois ? "Pois" : "Tiles");
		}
					
		public bool IsType(List<SQLite.TableItem> tableNames)
		{  
			// Returns true only when both a "tiles" and a "pois" table are present.
			if (tableNames.Count >= 2)
				if(tableNames.Any(t=> t.name=="tiles"))
					if(tableNames.Any(t=> t.name=="pois")) return true;
		 
			return false;
		}
				 
		public override void Init(IMarkEx si, IMapControlQvx1 mapControlQvx, ReportProgressDelegate reportProgress)
			{
				// The tile manager is initialised on the same connection and handed to the base
				// source before it starts.
				WebTileManager tileDrawInfo = new WebTileManager(Connection);
				tileDrawInfo.Init();
				Setloader(tileDrawInfo);
				base.Init(si, mapControlQvx, reportProgress);
			}
	}
}

using GeoJSON.Net.Geometry;
using Mapbox.Vector.Tile;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Tiles;
using System;
using System.Net;
using LanraVia;
using BelviVo;
using SylaNor.Maps.Scene;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
#if WINDOWS_UWP
using Windows.UI.Xaml.Media;
#else
#endif

namespace SylaNor.Maps.Source
{
	public partial class MapboxVectorTileReader : VectorMapSource
	{
		private WebTileManager _manager;
		private MapItem _map;


		public static IMarkEx SampleMapMapbox
		{
			get
			{
				MapItem map = new MapItem()
				{
					Name = "MapBox Vector",
					Url = "https://api.mapbox.com/v4/[styleid]/{0}/{1}/{2}.mvt?access_token=[yourkey]", 
					AreaEast = 180,
					AreaWest = -180,
					AreaNorth = 90,
					AreaSouth = -90,
					MinZoomLevel = 1,
					MaxZoomLevel = 19
				};

				return new MapEx(map, null);
			}
		}

		public static IMarkEx SampleMapMapzen
		{
			get
			{
				MapItem map = new MapItem()
				{
					Name = "mapzen.com", 
					Url = "https://vector.mapzen.com/osm/vtiles/{0}/{1}/{2}.mvt?api_key=[yourkey]",
					AreaEast = 180,
					AreaWest = -180,
					AreaNorth = 90,
					AreaSouth = -90,
					MinZoomLevel = 1,
					MaxZoomLevel = 19
				};

				return new MapEx(map, null);
			}
		}

	

		public override int MinLevel => 1;

		public override void Init(IMarkEx map, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
		{
			base.Init(map, mapControl, progress); // mapcontrol is null

			_map = (MapItem)map.Mark;

			var tileCache = QvxApp.DatabaseFactory.GetTileCache(_map);

			_manager = new WebTileManager(_map, tileCache, progress, true); 
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			InitializeTileSource();
		}

		protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
		{
				await base.DrawAsync(cancellationtoken, graphics);

				foreach (WebTile webtile in WebTiles.TileListArea(_tile, _tile.Level, 0, 1000))
				{
					if (cancellationtoken.IsCancellationRequested)
						return;

					byte[] pbfResult = _manager.GetTile(webtile.X, webtile.Y, _tile.Level, cancellationtoken, false).Result;
					if (pbfResult == null) continue;

					using (MemoryStream ms = new MemoryStream(pbfResult))
					{
						foreach (VectorTileLayer layer in VectorTileParser.Parse(ms))
						{
							DrawTile(layer, webtile.X, webtile.Y, _tile.Level);
						}
					}
				}
		}

		private void LineStringToPixels(LineString ls, out float[] xarray, out float[] yarray)
		{
			int n = ls.Coordinates.Count;

			xarray = new float[n];
			yarray = new float[n];

			for (int j = 0; j < n; j++)
			{
				IPosition position = ls.Coordinates[j];
				CoordinateToPixel(new Coordinate(position.Latitude, position.Longitude), out xarray[j], out yarray[j]);
			}
		}
	}
}

/*
 * Draws points of interest from an SQLite database on top of the base vector map rendering. The
 * parameterless Init reads the metadata table into a MapItem, and IsType recognises such a
 * database by its tables. The overriding Init connects the renderer, theme, cache and POI source
 * to a map mark, and it must run before DrawAsync, which uses them. DrawAsync queries each visible
 * category inside the current tile's bounds, turns each row into a PointOfInterest and renders it.
 * It records rendered ids in the cache so they are not drawn again. Frame changes, added maps and
 * bitmap transformation clear the cache and renderer so the POIs are redrawn.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MapsforgeSharp.Core.Model;
using MapsforgeSharp.Core.Datastore;
using System.IO;
using BelviVo.Renderthemes;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source.Sqlite;
using SylaNor.Maps.World;
using SQLite;
using LanraVia;
using LanraVia.Db;
using LanraVia.Qmv;
using LanraVia.Pois;


namespace SylaNor.Maps.Source
{
	public class MapsforgePoisVectorMapSource : VectorMapSource, ISqliteMapType
	{
		private MapItem _mapItem;
		private MapEx _mapex;
		private RenderThemeEx _renderThemeEx;
		private IPoiSource _poiSource;
		/// <summary>
		/// Keys are POI ids and the value is true once RenderPoi reports success. It holds up to
		/// 10000 entries and is emptied by ClearPoiRenderer.
		/// </summary>
		private ObjectCache<int, bool> _cache;
		private MapmarksRendererWorld _poisRenderer;

		public SQLiteConnectionEx Connection { private get; set; }
		public MapItem MapInfo { get; private set; }

		public class metadata
		{
			public string name { get; set; }
			public string value { get; set; }

			public static string CreateTableCommand { get { return @"create table if not exists metadata (name text primary key not null, value text);"; } }
		}

		public class poi_data
		{
			public int id { get; set; }
			public string data { get; set; }
			public int category { get; set; }

			public static string CreateTableCommand { get { return @"create table if not exists poi_data (" +
															  " id integer not null, " +
															  " data blob not null, " +
															  " category int not null " +
															  ");"; } }
			/// <summary>
			/// Uniqueness covers the (id, category) pair, so one id can occur under several
			/// categories, while the cache is keyed by id alone.
			/// </summary>
			public static string CreateIndexCommand { get { return @"create unique index if not exists poi_id on poi_data (id, category);"; } }
		}

		/// <summary>
		/// Row shape returned by the map query: the poi_data columns plus the coordinate read from
		/// maxLon and maxLat.
		/// </summary>
		public class poi_data_ll
		{
			public int id { get; set; }
			public string data { get; set; }
			public int category { get; set; }
			public double maxLon { get; set; }
			public double maxLat { get; set; }
		}
		public class poi_categories
		{
			public int id { get; set; }
			public string name { get; set; }
			public int parent { get; set; }

			public static string CreateTableCommand { get { return @"create table if not exists poi_categories (" +
															  " id int primary key not null, " +
															  " name text not null, " +
															  " parent int not null " +
															  ");"; } }
		}

		private PointOfInterest CreatePoi(poi_data_ll poidatall)
		{
			IList<Tag> taglist = MapsforgeHelpers.ParseTags(poidatall.data);

			// The position comes from maxLat and maxLon, and the layer is 0.
			PointOfInterest poi = new PointOfInterest((sbyte) 0, taglist,
				new LatLong(poidatall.maxLat, poidatall.maxLon)
			);
			return poi;
		}

		private IEnumerable<poi_data_ll> QueryPois(double north, double south, double east, double west, string k)
		{
			// The order is north, south, east, west, then the category key. The POI source builds
			// the SQL text from them.
			object[] parameter = new object[5] { north, south, east, west, k };
			string cmd = _poiSource.GetMapQuery(k, parameter);
			IEnumerable<poi_data_ll> poidatas = _poiSource.Viewmodel.GetConenction().QueryVec<poi_data_ll>(cmd);
			return poidatas;
		}


		public void Init()
		{
			// Info takes the value of the row named "name" and stays null when there is no such
			// row.
			var metas = Connection.Query<metadata>("select * from metadata");
			MapInfo = new MapItem
			{
				Name = Path.GetFileNameWithoutExtension(Connection.DatabasePath).ToProperCase(true),
				Info = metas.FirstOrDefault(m => m.name == "name")?.value,
				Url = Connection.DatabasePath,
				Vecmapsettings = new VecmapSettings { ZoomOffsetPois = 0 }
			};
			// Created here without a render theme; the overriding Init creates a POI source again
			// with the theme.
			PoiManager.Create(MapInfo, null, null);
		}

		public bool IsType(List<TableItem> tables)
		{
			// All three tables must be present for the database to count as this type.
			return tables.FirstOrDefault(t => t.name == "poi_data") != null &&
			       tables.FirstOrDefault(t => t.name == "poi_categories") != null &&
			       tables.FirstOrDefault(t => t.name == "metadata") != null;
		}

		public override void Init(IMarkEx loc, IMapControlQvx1 mapcontrol, ReportProgressDelegate progress)
		{
			_poisRenderer = new MapmarksRendererWorld(mapcontrol, loc.Mark.Name);
			RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _poisRenderer);

			_mapItem = (MapItem)loc.Mark;
			_mapex = loc as MapEx;

			_renderThemeEx= RenderThemeFactory.GetMapItemRenderTheme(_mapItem);

			// Must be set before base.Init and DrawAsync, which read the zoom offset and factors
			// from it.
			_vmapSettings = (VecmapSettings) _mapItem.Vecmapsettings;

			_cache = new ObjectCache<int, bool>(10000, _mapItem.Name);

			_poiSource = PoiManager.Create(_mapItem, _renderThemeEx, null);
			// The MapEx receives the same POI source, so both query through one object.
			_mapex.PoiSource = _poiSource;

			base.Init(loc, mapcontrol, progress);

			InitializeTileSource();
		}

		public override void ApplyChange(IMarkEx a, WhatsChanging whatsChanged)
		{
			base.ApplyChange(a, whatsChanged);

			_mapItem = (MapItem)a.Mark;
			_vmapSettings = (VecmapSettings)_mapItem.Vecmapsettings;

			// A frame change only clears, with no theme check.
			if (whatsChanged == WhatsChanging.Frame)
			{
				ClearPoiRenderer();
				return;
			}

			// Any other change only refreshes _mapItem and the settings.
			if (whatsChanged != WhatsChanging.MapsAdded)
			{
				return;
			}

			ClearPoiRenderer();

			// The theme is reloaded only when its name differs from the configured one; the
			// null-conditional handles the case where no theme is loaded.
			if (_renderThemeEx?.Name != _vmapSettings.RenderTheme)
			{
				_renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
				_poiSource.RenderthemeEx = _renderThemeEx;
			}
		}

		public override void UpdateRenderStatistic()
		{
			RenderStatistic = String.Format("Pois:{0}", _poisRenderer.Count);
		}

		// remove all precalculated values
		private void ClearPoiRenderer()
		{
			RenderStatistic = "";
			_cache.Clear();
			_poisRenderer.Clear();
		}

		protected override void Transformation2Bitmap()
		{
			base.Transformation2Bitmap();
			ClearPoiRenderer();
		}

		public override async Task HitTest(object parameter, List<IMarkEx> hits)
		{
			_poisRenderer.HitTest(parameter, hits);
		}

		
		protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
		{
			await base.DrawAsync(cancellationtoken, graphics);

			// For example, _currentZoom 14 with ZoomOffsetPois -1 renders at 13.
			float zoom = _currentZoom + _vmapSettings.ZoomOffsetPois;
			foreach (LanraVia.Portal.Category category in _mapex.VisiblePoiCategories)
			{
				IEnumerable<poi_data_ll> poidatas =
					QueryPois(_tile.North, _tile.South, _tile.East, _tile.West, category.Key);


				foreach (var poidatall in poidatas)
				{
					// check in cache
					if (!((ConcurrentDictionary<int, bool>)_cache).ContainsKey(poidatall.id))
					{
						if (MapsforgeHelpers.RenderPoi(CreatePoi(poidatall), zoom,
							    _vmapSettings.IconFactor, _vmapSettings.FontFactor, null, _renderThemeEx,
							    _mapControl, _poisRenderer, poidatall.data))
						{
							_cache.AddItem(poidatall.id, true);
						}
					}

					// Checked after every row; on return, what was already rendered stays in the
					// renderer and the cache.
					if (cancellationtoken.IsCancellationRequested)
					{
						return;
					}
				}

				// This sits inside the category loop, so the export runs again after each
				// category.
				if (graphics.IsPrinting)
				{
					_scene.Setup(_tile.Level, _vmapSettings);
					_poisRenderer.Export(_scene, _tile, graphics.ExportParameter);
				}
			}
		}
	}
}

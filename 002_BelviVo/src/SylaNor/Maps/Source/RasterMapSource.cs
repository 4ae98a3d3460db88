using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using LanraVia.Tiles;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using Wj;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Point = Eto.Drawing.Point;
using Rectangle = Eto.Drawing.Rectangle;
using RectangleF = Eto.Drawing.RectangleF;
using Size = Eto.Drawing.Size;

namespace SylaNor.Maps.Source
{
	public partial class RasterMapSource : FbB, IDisposable
	{
		#region Fields
		/// <summary>
		/// The map control.
		/// </summary>
		protected IMapControlQvx1 _mapControl;

		/// <summary>
		/// The tile to render.
		/// </summary>
		protected LocationArea _tile;

		protected ReportProgressDelegate _reportProgress;

		/// <summary>
		/// Interpolates between the projection and the map pixels.
		/// </summary>
		protected LanraVia.Maps.Projection.CalibrationPointInterpolation _calPointInterpolator;

		/// <summary>
		/// True, if this is not the first map.
		/// </summary>
		protected bool _isOverlay;

		/// <summary>
		/// True, if the top map and the bottom map don't have the same projection.
		/// </summary>
		protected bool _needReproject;

		/// <summary>
		/// The visible part of the map in number of pixels.
		/// </summary>
		protected Rectangle _sourceRect;

		protected LoopActionReprojectTexture _reprojector = null;

		/// <summary>
		/// A list of colors which should be made transparent.
		/// </summary>
		protected List<H3X<byte>> _transparentColors = null;

		private MapmarksRendererWorld _calpointsRenderer;

		protected bool _notCalibrated;

		private List<LocationArea> _globeTiles;

		private LocationArea _lastbb;

		/// <summary>
		/// The basemap of the map control.
		/// </summary>
		protected FbB _mainLayer => _mapControl.Layer.Basemap;

		public IRenderObject RenderObjectScreen
		{
			get => renderObjectScreen;
			set => renderObjectScreen = value;
		}

		private IRenderObject renderObjectScreen;

		public List<IRenderObject> RenderObjectsWorld
		{
			get => renderObjectsWorld;
			set => renderObjectsWorld = value;
		}

		private List<IRenderObject> renderObjectsWorld = new List<IRenderObject>();

		public string MetaInfo
		{
			get => metaInfo;
			internal set => metaInfo = value;
		}

		private string metaInfo;

		/// <summary>
		/// Info that could be displayed below the view.
		/// </summary>
		public string Copyright
		{
			get => copyright;
			internal set => copyright = value;
		}

		private string copyright;

		public List<string> ModuleIds
		{
			get => moduleIds;
			set => moduleIds = value;
		}

		private List<string> moduleIds;

		/// <summary>
		/// Bounding box in World coordinates
		/// </summary>
		public LanraVia.Geo.LocationArea Boundingbox
		{
			get => boundingbox;
			set => boundingbox = value;
		}

		private LocationArea boundingbox;

		/// <summary>
		/// Projection from Source world to map world
		/// </summary>
		public IMapProjection ProjectionMap
		{
			get => projectionMap;	//Must be public for reading and writing as IMap.ProjectionMap must be public set
			set => projectionMap = value;
		}

		private IMapProjection projectionMap;

		/// <summary>
		/// Bitmap size in image pixels
		/// </summary>
		public Rectangle BitmapSizePixel
		{
			get => bitmapSizePixel;
			set => bitmapSizePixel = value;
		}

		private Rectangle bitmapSizePixel;

		/// <summary>
		/// True, if the given mark is the mark of this map
		/// </summary>
		public bool Contains( IMarkEx b ) => MarkEx.IsSame( b );

		/// <summary>
		/// True, if this map is visible
		/// </summary>
		public bool Visible
		{
			get => visible;
			set => visible = value; }

		private bool visible = true;

		/// <summary>
		/// Sequence of CheckedListBox list. Higher number means more in the background.
		/// </summary>
		public int DrawOrder
		{
			get => drawOrder;
			set
			{
				drawOrder = value; }
		
		}

		private int drawOrder;

		public int MinLevel
		{
			get => minLevel;
			internal set => minLevel = value;
		}

		private int minLevel;

		public int MaxLevel
		{
			get => maxLevel;
			internal set => maxLevel = value;
		}

		private int maxLevel;

		/// <summary>
		/// All relevant informations in one variable
		/// </summary>
		public IMarkEx MarkEx
		{
			get => markEx;
			private set => markEx = value;
		}

		private IMarkEx markEx;

		public ITilePreparer TilePreparer
		{
			get => tilePreparer;
			private set => tilePreparer = value;
		}

		private ITilePreparer tilePreparer;
		#endregion

		/// <summary>
		/// Returns the reprojector, created on first use and set up for the given size.
		/// </summary>
		protected LoopActionReprojectTexture GetReprojector(int width, int height, int segments)
		{
			// Created lazily and released in Dispose.
			if (_reprojector == null)
				_reprojector = new LoopActionReprojectTexture();

			_reprojector.SetBounds(width, height, segments);
			return _reprojector;
		}

		public virtual void OnNewTile()
		{
		}

		public virtual void OnAfterAllTilesCreated()
		{
		}

		public virtual string RenderStatistic { get => renderStatistic; internal set => renderStatistic = value; }

		private string renderStatistic;

		/// <summary>
		/// In pixel
		/// </summary>
		public Size OriginalTilePixelSize
		{
			get => originalTilePixelSize;
			protected set => originalTilePixelSize = value;
		}

		private Size originalTilePixelSize = new Size(512, 512);

		public virtual void Init(LanraVia.Db.IMarkEx mx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
		{
			DebugInfoLayer.MapControlChanged(null,null);
			_mapControl = mapControl;
			_reportProgress = reportProgress;
			MarkEx = mx;
			TilePreparer = new TilePrepareOnMainThread(this, _mapControl);

			Visible = !MarkEx.Hidden;

			Boundingbox = (LocationArea)((MapItem)mx.Mark).Area(0);
			Calibrate();
			CalcBitmapSize();
		}

		void CalcBitmapSize()
		{
			// MinLevel follows the larger side of the bounding box. Each doubling of the 512-pixel
			// tile side below the bitmap width adds a level: a 3000-pixel-wide bitmap goes 512,
			// 1024, 2048, 4096 and gets MaxLevel = MinLevel + 4.
			MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
			MaxLevel = MinLevel + 1;

			//One more level for each doubling of the tile size until the bitmap width is reached
			var size = OriginalTilePixelSize;
			int w = size.Width;
			while (w < BitmapSizePixel.Width)
			{
				MaxLevel += 1;
				w *= 2;
			}
		}

		public void Prepare()
		{
		}

		/// <summary>
		/// Create the outline of the map as world render object.
		/// </summary>
		private void CreateRenderObjects()
		{
			// A global map and a map without parts get no outline.
			if (Boundingbox.IsGlobal)
				return;

			var loc = GetTileAreas();

			if (loc == null)
				return;

			WaysRenderer wr = new WaysRenderer(_mapControl);

			RenderObjectTools.AddIfNotExists(RenderObjectsWorld, wr);

			//Dark green rectangle for map outline
			var info = new LocationArea(loc);

			// The corners of the pixel extent are turned into world coordinates, giving a closed
			// ring: the first corner is repeated at the end.
			var topleft = PixelToCoordinate(info.Northwest);
			var bottomleft = PixelToCoordinate(info.Southwest);
			var topright = PixelToCoordinate(info.Northeast);
			var bottomright = PixelToCoordinate(info.Southeast);

			ListLatLon way = new ListLatLon();

			way.Add(new LanraVia.Qmv.LatLon() { Lat = (float)topleft.Latitude, Lon = (float)topleft.Longitude });
			way.Add(new LanraVia.Qmv.LatLon() { Lat = (float)topright.Latitude, Lon = (float)topright.Longitude });
			way.Add(new LanraVia.Qmv.LatLon() { Lat = (float)bottomright.Latitude, Lon = (float)bottomright.Longitude });
			way.Add(new LanraVia.Qmv.LatLon() { Lat = (float)bottomleft.Latitude, Lon = (float)bottomleft.Longitude });
			way.Add(new LanraVia.Qmv.LatLon() { Lat = (float)topleft.Latitude, Lon = (float)topleft.Longitude });

			var style = new LanraVia.Qmv.SingleStyle() { Color = HelperX.Rgb2Color(0, 150, 0) };
			style.Size = 2;
			style.Flagstyle = 0;	//No arrow

			wr.Vyk(way, style, 1f);
		}

		#region Tile Drawing
		/// <summary>
		/// Fills the tile with an image.
		/// </summary>
		/// <param name="area">World coordinate range to be drawn</param>
		/// <param name="renderer">Use this to draw on the graphic</param>
		/// <param name="sourceRect">In the complete map, the part which should be drawn.</param>
		/// <param name="image">The source image.</param>
		protected virtual void DrawImage(LocationArea area, IGraphicsRendererImg32 renderer, RectangleF sourceRect, ABj image)
		{
			float[,] tileMeshPositions =
GetTileMeshPositions(area, sourceRect, renderer );

			// The reprojector is shared by all tiles of this map and set up again for each
			// renderer size, so DrawImage calls must not overlap.
			ABj reprojected = GetReprojector(renderer.Width, renderer.Height, renderer.Segments).DoJob(new object[] { tileMeshPositions, image });
			if (reprojected == null)
				return;

			if (_transparentColors == null)
			{
				// Opaque black is always made transparent. The list is built lazily on the first
				// tile and is reset whenever properties change, so new settings take effect on the
				// next draw.
				_transparentColors = new List<H3X<byte>>() { new H3X<byte>(0, 0, 0, 255) };

				var settings = (VecmapSettings)(MarkEx.Mark as MapItem).Vecmapsettings;
				// A configured colour of 0 is skipped, so it never adds a second entry.
				if (settings.DoReplaceColorTransparent && settings.ReplaceColorTransparent != 0)
					_transparentColors.Add(H3X<byte>.FPF(settings.ReplaceColorTransparent));
			}

			reprojected.I6k(_transparentColors);
			renderer.Image.CopyFrom(reprojected);
		}

		/// <summary>
		/// Calculate the position of each mesh point of the tile within the source rectangle.
		/// I simply assume that the bitmap is oriented parallel to the north
		/// </summary>
		/// <param name="area">World coordinates range position</param>
		/// <param name="sourceRect">The source rectangle within the full map in pixels</param>
		/// <param name="renderer">IGraphicsRendererImg32 with which to draw on</param>
		/// <returns>The relative source bitmap coordinates</returns>
		private float[,] GetTileMeshPositions(LocationArea area, RectangleF sourceRect, IGraphicsRendererImg32 renderer)
		{
			int segments = renderer.Segments;
			double advLatitude = area.Height / segments;
			double advLongitude = area.Width / segments;

			//tile's positions in image pixels
			int patchCount = (segments + 1) * (segments + 1);
			// Row 0 holds the relative x and row 1 the relative y of each of the (segments+1)^2
			// mesh points, stored row by row from the north-west corner; 4 segments give 25
			// points.
			float[,] retVal = new Single[2, patchCount];
			int index;

			for (int y = 0; y <= segments; y++)
			{
				double latitude = area.North - y * advLatitude;

				//Calculate one y segment of the positions
				for (int x = 0; x <= segments; x++)
				{
					double longitude = area.West + x * advLongitude;
					Coordinate c = new Coordinate(latitude, longitude);
					c.Unit = area.Unit;
					Coordinate mapcoord = _mainLayer.PixelToCoordinate(c);

					CoordinateToPixel(mapcoord, out float sx, out float sy);
					// Mesh positions are relative to the source rectangle and clipped to 0..1, so
					// mesh points outside the rectangle take the colour of its edge.
					float px = (sx - sourceRect.Left) / sourceRect.Width;
					float py = (sy - sourceRect.Top) / sourceRect.Height;
					HelperX.Clip(ref px, 0.0f, 1.0f);
					HelperX.Clip(ref py, 0.0f, 1.0f);

					index = y * (segments + 1) + x;
					retVal[0, index] = px;
					retVal[1, index] = py;
				}
			}

			return retVal;
		}
		#endregion Tile Drawing

		/// <summary>
		/// Returns the part of the main layer necessary to create the tile
		/// </summary>
		/// <param name="tile"></param>
		/// <returns></returns>
		private LocationArea ProjectedLocationArea(LocationArea tile)
		{
			if (!_needReproject)
				return tile;

			return (LocationArea)MapSourceExtensions.AreaToPixel(_mainLayer, tile);
		}

		/// <summary>
		/// Returns rectangle in the real bitmap which is part of the area. Units are pixel bitmap indexes.
		/// </summary>
		/// <param name="bmpPixel">Target area</param>
		/// <returns></returns>
		protected Rectangle GetSourceRect(LocationArea bmpPixel)
		{
			Rectangle retVal = Rectangle.Empty;
			if (bmpPixel.Unit != LanraVia.Geo.Units.eUnits.PICTUREPIXEL)
				retVal = MapSourceExtensions.AreaToRect(this, bmpPixel);
			else if (!_needReproject)
			{
				int y = this.BitmapSizePixel.Height;
				//Bitmap rows begin at the north side
				retVal = new Rectangle((int)bmpPixel.West, y - (int)bmpPixel.North, (int)bmpPixel.Width, (int)bmpPixel.Height);
			}
			return retVal;
		}

		public virtual void CoordinateToPixel(LanraVia.Geo.Coordinate a, out float px, out float py)
		{
			double ix, iy;
			if (a.Unit == LanraVia.Geo.Units.eUnits.PICTUREPIXEL)
			{
				ix = a.Longitude;
				iy = a.Latitude;
			}
			else
			{
				//Now calculate in which target coordinate the UV coordinate is
				ProjectionMap.LatLon2XY(a.Latitude, a.Longitude, out double x, out double y);

				// y and x are passed in swapped order, matching the Y-first argument order of the
				// interpolator.
				_calPointInterpolator.ProjectionXY2MappixelXY(y, x, out ix, out iy);
			}

			px = (float)ix;
			py = (float)iy;
		}

		public virtual Coordinate PixelToCoordinate(Coordinate a)
		{
			double X = a.Longitude;

			//Beginning at north side
			double iY = (float)BitmapSizePixel.Height - a.Latitude;

			//Now calculate in which target coordinate the UV coordinate is
			_calPointInterpolator.MappixelXY2ProjectionXY(X, iY, out double py, out double px);

			return ProjectionMap.XY2LatLon(px, py);
		}

		/// <summary>
		/// Calculate calibration information
		/// </summary>
		protected virtual void Calibrate()
		{
			var calInfo = (LanraVia.Maps.Projection.CalibrationInfo)(MarkEx.Mark as MapItem).Calibration;

			if (calInfo.IsCalibrated)
			{
				if (calInfo.CalMode != CalMode.Simple)
				{
					ProjectionMap = new Proj4(calInfo, 0);
				}
				else if (calInfo.CalMode == CalMode.Simple)
				{
					ProjectionMap = new SimpleLatLon();
				}
			}
			else
			{
				ProjectionMap = new Trivial();

				// An uncalibrated map is handled in picture pixels through the Trivial projection,
				// using the bitmap size as its calibration extent.
				calInfo.PixelWidth = BitmapSizePixel.Width;
				calInfo.PixelHeight = BitmapSizePixel.Height;
				Boundingbox = (LocationArea)(MarkEx.Mark as MapItem).Area(0);
			}

			// The interpolator must be rebuilt after ProjectionMap has been replaced, because it
			// holds the projection it was given.
			_calPointInterpolator = new CalibrationPointInterpolation(calInfo, ProjectionMap, MarkEx.Mark.Name);

			//Is used as key therefore each mark must get its own name
			ProjectionMap.Id += " " + MarkEx.Mark.Name;
		}

		void ReloadCalpoints()
		{
			// All world render objects are removed, including the map outline, and not just the
			// calibration points.
			RenderObjectTools.DisposeList(RenderObjectsWorld);

			if (!(MarkEx as MapEx).ShowCalpoints)
				return;

			_calpointsRenderer = new MapmarksRendererWorld(_mapControl, null);
			RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _calpointsRenderer);

			int number = 0;
			foreach (var calPoint in ((CalibrationInfo)(MarkEx.Mark as MapItem).Calibration).CalibrationPoints)
			{
				// Calibration points without a valid map point are skipped but do not use up a
				// number, so the numbering stays gap-free.
				if (!calPoint.MapPoint.IsOk)
					continue;

				var cal=(Waypoint)calPoint.CreateCalWaypoint(number++);
				cal.Coordinate = MapSourceExtensions.PxToLocation(this, calPoint.MapPoint);
				_calpointsRenderer.AddMark(new CalpointEx(cal, MarkEx), false, true);
			}

			_mapControl.RequestRenderLoop(eRenderLoopFlags.TileMeshCreated);
		}

		#region LifeCycle
		public async Task HitTest(object parameter, List<IMarkEx> hits)
		{
			if (parameter is LocationArea)
			{
				// While calibration points are shown, only they are hit-tested and the map area
				// itself is not.
				if ((MarkEx as MapEx).ShowCalpoints)
				{
					if (_calpointsRenderer != null)
						_calpointsRenderer.HitTest(parameter, hits);
				}
				else if (Boundingbox.IsIntersecting(parameter as LocationArea))
					hits.Add(MarkEx);
			}
			else if (MapSourceExtensions.IsHit(this, parameter))
				hits.Add(this.MarkEx);
		}

		public virtual void ApplyChange(IMarkEx mx, LanraVia.Db.WhatsChanging whatsChanging)
		{
			MarkEx = mx;
			Visible = !MarkEx.Hidden;

			_transparentColors = null;

			if (whatsChanging == WhatsChanging.Calibration)
			{
				Calibrate();
				ReloadCalpoints();
				_mapControl.RequestRenderLoop(eRenderLoopFlags.CaliOrShapeChanged);
			}
			else if (whatsChanging == WhatsChanging.ShowCalpoints)
			{
				ReloadCalpoints();
			}
			else if (DrawOrder != MarkEx.Mark.Layer)
				DrawOrder = MarkEx.Mark.Layer;

			// Display lists are deleted after every property change, including a change of draw
			// order.
			TilePreparer.DeleteDlists();
		}

		public virtual void Dispose()
		{
			// The Disposed event is raised last, after every owned resource has been released.
			_reprojector?.Dispose();

			TilePreparer?.Dispose();

			RenderObjectScreen?.Dispose();

			RenderObjectTools.DisposeList(RenderObjectsWorld);

			Disposed?.Invoke(this, null);
		}

		public event EventHandler Disposed;
		#endregion LifeCycle

		public virtual void z19I(out bool use)
		{
			use	= false;		//Do not paint anything by default
		}

		public virtual List<LocationArea> GetTileAreas()
		{
			// The parts are built once and cached, so a later change of BitmapSizePixel or
			// MinLevel does not change them.
			if (_globeTiles == null)
			{
				_globeTiles = new List<LocationArea>();

				var bmpPixel = new LocationArea(BitmapSizePixel.Height,
					0, 0, BitmapSizePixel.Width) { Level = MinLevel, Unit = LanraVia.Geo.Units.eUnits.PICTUREPIXEL };

				// Integer division of the sides: a 3000x1000 bitmap gives maxX = 3 and maxY = 0,
				// so it is cut into three 1000-pixel-wide parts. A bitmap less than twice as wide
				// as high gives 1 and stays whole; only one of maxX and maxY can exceed 1.
				int maxX = (int)(bmpPixel.Width / bmpPixel.Height);
				int maxY = (int)(bmpPixel.Height / bmpPixel.Width);

				//Split wide bitmaps into parts
				if (maxX > 1)
				{
					double w = bmpPixel.Width / maxX;
					for (int x = 0; x < maxX; x++)
						_globeTiles.Add(new LocationArea(bmpPixel.North, bmpPixel.West + x * w, bmpPixel.South, bmpPixel.West + (x + 1) * w)
						{
							Unit = bmpPixel.Unit,
							Level = bmpPixel.Level
						}
								);
				}
				//Split high bitmaps into parts
				else if (maxY > 1)
				{
					double h = bmpPixel.Height / maxY;
					for (int y = 0; y < maxY; y++)
						_globeTiles.Add(new LocationArea(bmpPixel.South + (y + 1) * h, bmpPixel.West, bmpPixel.South + y * h, bmpPixel.East)
						{
							Unit = bmpPixel.Unit,
							Level = bmpPixel.Level
						}
								);
				}
				//No splitting
				else
				{
					_globeTiles.Add(bmpPixel);
				}
			}

			return _globeTiles;
		}

		public List<LocationArea> GetMapTiles(LocationArea rect)
		{
			return new List<LocationArea>(){rect.QuadNorthEast,
								rect.QuadNorthWest,
								rect.QuadSouthEast,
								rect.QuadSouthWest};
		}

		#region Private Methods
		protected virtual bool IsFirstMap
		{
			get
			{
				if (_mapControl.Worldmode == Worldmodes.LatLon)
					return MapSourceExtensions.IsFirstRasterMap(this);

				// Outside LatLon mode, index 0 of the layer list is taken to be the basemap, so
				// the first map is the layer at index 1.
				if (_mapControl.Layer.Count <= 1)
					return false;

				return _mapControl.Layer.ElementAt(1) == this;
			}
		}

		/// <summary>
		/// Decide whether the tile has to be drawn.
		/// </summary>
		public virtual async Task<bool> RenderTileAsync(LocationArea tile, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics, Wj.FbB layer, CancellationToken cancellationToken)
		{
			if (tile.FullyCovering)
				return false;

			// Both flags are computed again for every tile, because the basemap and the layer
			// order can change between tiles.
			_needReproject = !ProjectionMap.IsSame(_mainLayer.ProjectionMap);
			_isOverlay = !IsFirstMap;

			_tile = tile;

			// Convert the tile to the same coordinates as the main layer has.
			var area = ProjectedLocationArea(tile);

			// Calculate source rect in pixels in the original image.
			_sourceRect = GetSourceRect(area);

			// Check if this should be drawn.
			bool doDraw = false;
			if (area.Unit == LanraVia.Geo.Units.eUnits.PICTUREPIXEL)
				doDraw = _isOverlay ? true : _sourceRect.Intersects(BitmapSizePixel);
			else if (area.Unit == LanraVia.Geo.Units.eUnits.DEGREE)
				doDraw = Boundingbox.Scale(1.2, false).IsIntersecting(area);

			if (!doDraw)
				return false;

			// Only tiles that will be drawn are marked as needing no background.
			graphics.NeedBackground = false;
			return true;
		}

		private bool IsOtherMapLayer(FbB layer)
		{
			if (layer == this)
				return false;

			return layer.MarkEx is MapEx;
		}
		#endregion
	}

}

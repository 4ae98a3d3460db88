/*
 * Renders one map tile and converts between geographic coordinates and bitmap pixels.
 * RenderTileAsync rejects hidden or non-intersecting tiles and turns the requested tile into both
 * a pixel rectangle and a lat/lon tile. It then builds a Skia scene for that rectangle and awaits
 * DrawAsync, which prepares tiles on a zoom change, before the scene renders into the graphics
 * target. Coordinate conversion has two paths chosen by _noproj: a plain projection or basemap
 * path, and a Web Mercator plus calibration-point path that InitializeTileSource switches on. The
 * segment helpers build pixel arrays point by point through CoordinateToPixel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using LanraVia.Tiles;

namespace SylaNor.Maps.Source
{
	public partial class VectorMapSource
	{
		#region rendering

		/// <summary>
		/// Render the current tile
		/// </summary>
		/// <param name="tile"></param>
		/// <param name="graphics"></param>
		/// <param name="mapSource"></param>
		/// <param name="cancellationtoken"></param>
		public async Task<bool> RenderTileAsync(LocationArea tile, Scene.IGraphicsRendererImg32 graphics, Wj.FbB mapSource, CancellationToken cancellationtoken)
		{
			// A hidden source returns false so the caller knows nothing was drawn.
			if (!Visible)
				return false;

			// Keeps the tile exactly as requested, because the Bitmap branch below replaces _tile
			// with a lat/lon area.
			_tile0 = tile;

			if (BitmapSizePixel.Width > 0)
			{
				// Halves the width once per level below MaxLevel - 1. With width 4096, MaxLevel 18
				// and level 15 the shift is 2, giving 1024 and Factor 0.25; from level MaxLevel -
				// 1 upward the shift is 0 and Factor is 1.
				int newwidth = BitmapSizePixel.Width >> Math.Max(0, MaxLevel - tile.Level - 1);
				tile.Factor = (double)newwidth / BitmapSizePixel.Width;
			}

			// The intersection test runs only when both areas share a unit; with different units
			// the tile is rendered regardless.
			if (Boundingbox.Unit == tile.Unit && !Boundingbox.IsIntersecting(tile))
				return false;

			// CoordinateToPixel reads this flag to route conversions through the basemap when the
			// two projections differ.
			_needReproject = !ProjectionMap.IsSame(_mainLayer.ProjectionMap);
			_isOverlay = !MapSourceExtensions.IsBasemap(this);

			double xLeft, yTop, width, height;

			// For Bitmap tiles North is counted from the bottom, so it is flipped against the
			// basemap height to get a top-origin y. The corners are also converted through the
			// basemap to get the lat/lon tile.
			if (tile.Unit == LanraVia.Geo.Units.eUnits.Bitmap)
			{
				xLeft = tile.West;
				yTop = _mainLayer.BitmapSizePixel.Height - tile.North;
				width = tile.Width;
				height = tile.Height;

				Coordinate northWest = (Coordinate)_mainLayer.PixelToCoordinate(tile.Northwest);
				Coordinate southEast = (Coordinate)_mainLayer.PixelToCoordinate(tile.Southeast);
				_tile = new LocationArea(northWest.Latitude, northWest.Longitude, southEast.Latitude, southEast.Longitude) { Level = tile.Level };
			}
			else
			{
				// Geographic tiles are projected to obtain the drawing rectangle and are used
				// unchanged as _tile.
				var boundingpx = ProjectionExtensions.ProjectedArea(ProjectionMap, tile);
				xLeft = boundingpx.West;
				yTop = boundingpx.North;
				width = boundingpx.Width;
				height = boundingpx.Height;

				_tile = tile;
			}

			// The web tile comes from the centre of the lat/lon tile at its level and is written
			// back onto the caller's tile object.
			tile.WebTile = WebTiles.FromLatLngToTile(_tile.Center.Latitude, _tile.Center.Longitude, _tile.Level);

			// A new scene is built on every call and maps the source rectangle onto the full size
			// of the graphics target.
			this._scene = new Scene.SkiaRenderer(xLeft, yTop, width, height, graphics.Width, graphics.Height);
			_scene.Setup(_tile.Level, _vmapSettings);

			// Drawing is awaited before rendering, so any tile preparation triggered by a zoom
			// change is finished first.
			await DrawAsync(cancellationtoken, graphics);
			await _scene.RenderAsync(graphics, cancellationtoken);

			return true;
		}

		protected virtual async Task DrawAsync(CancellationToken cancellationtoken, Scene.IGraphicsRendererImg32 graphics)
		{
			// For example, a 1024 viewport height over a 512 tile height plus 1 gives 3, so
			// _degPerPixel is the tile height times 3 divided by 1024. CalculateTrafficJamXY reads
			// this value.
			float viewportScale = _mapControl.ViewportSize.Y / OriginalTilePixelSize.Height + 1f;
			_degPerPixel = _tile.Height * viewportScale / _mapControl.ViewportSize.Y;

			// Prepare and Transformation2Bitmap run only when the level differs from the last
			// drawn one, so repeated tiles at one zoom skip them.
			if (_currentZoom != _tile.Level)
			{
				_currentZoom = _tile.Level;
				TilePreparer.Prepare();
				Transformation2Bitmap();
			}
		}

		/// <summary>
		/// Empty hook for subclasses, called right after TilePreparer.Prepare on a zoom change.
		/// </summary>
		protected virtual void Transformation2Bitmap()
		{
		}

		#endregion

		#region calibration points

		/// <summary>
		/// Calibrate projection for all globes - all tiles
		/// </summary>
		/// <returns>Rectangles of tiles</returns>
		public virtual List<LocationArea> GetTileAreas()
		{
			// used also by other radars for proper calibration
			if (_noproj && _globeTiles == null)
			{
				// The cached result is a single WebTile area covering the whole bounding box at
				// MinLevel. When calibration is active, InitializeTileSource has already filled
				// _globeTiles instead.
				LocationArea globe = Boundingbox.Clone();
				globe.Level = MinLevel;
				globe.Unit = LanraVia.Geo.Units.eUnits.WebTile;
				_globeTiles = new List<LocationArea>
				{
					globe
				};
			}
			return _globeTiles;
		}

		/// <summary>
		/// Tile in 4 tiles for recursive optimal detail calibration
		/// </summary>
		/// <param name="parentTile">The tile to divide</param>
		/// <returns>The 4 quadtiles</returns>
		public List<LocationArea> GlobeTile(LocationArea parentTile)
		{
			// Children come in the order north-east, north-west, south-east, south-west.
			return new List<LocationArea>()
			{
				parentTile.QuadNorthEast,
				parentTile.QuadNorthWest,
				parentTile.QuadSouthEast,
				parentTile.QuadSouthWest
			};
		}

		/// <summary>
		/// Given a latlon, where is the location on the rendered bitmap? Need Projections.
		/// </summary>
		/// <param name="coo"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void CoordinateToPixel(Coordinate coo, out float x, out float y)
		{
			// Without calibration, the basemap converts when projections differ; otherwise this
			// map's own projection is used directly.
			if (_noproj)
			{
				if (_needReproject)
				{
					_mainLayer.CoordinateToPixel(coo, out x, out y);
					return;
				}

				ProjectionMap.LatLon2XY(coo.Latitude, coo.Longitude, out double px, out double py);
				x = (float)px;
				y = (float)py;
				return;
			}

			// Bitmap-unit coordinates already are pixels, with longitude as x and latitude as y.
			if (coo.Unit == LanraVia.Geo.Units.eUnits.Bitmap)
			{
				x = (float)coo.Longitude;
				y = (float)coo.Latitude;
				return;
			}

			// The interpolator takes the projected y first and x second.
			ProjectionMap.LatLon2XY(coo.Latitude, coo.Longitude, out double x0, out double y0);
			_calPointInterpolator.ProjectionXY2MappixelXY(y0, x0, out double xx, out double yy);
			x = (float)xx;
			y = (float)yy;
		}

		/// <summary>
		/// For a pixel on the rendered bitmap, where is the location in "real world" latlon?
		/// </summary>
		/// <param name="coo"></param>
		public Coordinate PixelToCoordinate(Coordinate coo)
		{
			// Without calibration the coordinate is handed back unchanged.
			if (_noproj)
				return coo;

			// The pixel y is flipped against the bitmap height. The interpolator returns projected
			// Y before X, and they are reordered for XY2LatLon.
			_calPointInterpolator.MappixelXY2ProjectionXY(coo.Longitude, BitmapSizePixel.Height - coo.Latitude, out double projY, out double projX);
			return (Coordinate)ProjectionMap.XY2LatLon(projX, projY);
		}

		#region Calibration Points Initialization

		/// <summary>
		/// Only a basemap whose bounding box stays within the Web Mercator latitude limit of
		/// ±85.05112878 is calibrated; otherwise _noproj stays set.
		/// </summary>
		protected void InitializeTileSource()
		{
			if (_isOverlay)
				return;

			if (Boundingbox.North > 85.05112878 || Boundingbox.South < -85.05112878)
				return;

			// MinLevel follows the larger extent of the bounding box, and MaxLevel is fixed at 19.
			this.MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
			MaxLevel = 19;

			// The bitmap size is the bounding box in Web Mercator units, truncated to integers, so
			// one pixel equals one projected unit.
			var webmerc = new Proj4(SegmentExtensions.PROJ_WEBMERCATOR).ProjectedArea(Boundingbox);
			int xsize = (int)webmerc.Width;
			int ysize = (int)webmerc.Height;
			BitmapSizePixel = new Eto.Drawing.Rectangle(0, 0, xsize, ysize);

			// One globe tile spans the whole bitmap, with north at ysize and south at 0.
			_globeTiles = new List<LocationArea>()
			{
				new LocationArea(ysize, 0, 0, xsize){Level = MinLevel, Unit = LanraVia.Geo.Units.eUnits.Bitmap}
			};

			var calinfo = new CalibrationInfo();

			// Create Bitmapsize in Projection units!
			calinfo.CalMode = CalMode.ProjectionUsed;
			calinfo.ProjParams = SegmentExtensions.PROJ_WEBMERCATOR;
			// The calibration points are built from the bounding box and the bitmap size.
			calinfo.CalibrationPoints = CalibrationInfo.Create4(Boundingbox, xsize, ysize);
			calinfo.CalPointsAreLatLon = true;

			ProjectionMap = new Proj4(calinfo, 0);

			_calPointInterpolator = new CalibrationPointInterpolation(calinfo, ProjectionMap, MarkEx.Mark.Name);
			// Clearing _noproj last routes every later conversion through the interpolator created
			// just above.
			_noproj = false;
		}

		#endregion
		#endregion

		#region Get XY-Coords of Vehicle

		/// <summary>
		/// Get 2 arrays holding all segment points transformed in XY-pixels
		/// </summary>
		protected void ConvToXY(Segment seg, out float[] rx, out float[] ry)
		{
			// Produces one pixel pair per segment point; an empty segment yields empty arrays.
			int stop = seg.Count;
			rx = new float[stop];
			ry = new float[stop];
			for (int i = 0; i < stop; ++i)
				CoordinateToPixel(new Coordinate(seg[i].Lat, seg[i].Lon), out rx[i], out ry[i]);
		}

		/// <summary>
		/// Produces the same pixel arrays for a lat/lon list, one entry per point.
		/// </summary>
		protected void ToXY(ListLatLon latLonAll, out float[] x, out float[] y)
		{
			int count = latLonAll.Count;
			x = new float[count];
			y = new float[count];

			for (int i = 0; i < count; i++)
				CoordinateToPixel(new Coordinate(latLonAll[i]), out x[i], out y[i]);
		}

		/// <summary>
		/// Returns whether a label position was found, with the pixel position in x and y.
		/// </summary>
		protected bool CalculateTrafficJamXY(ListLatLon lls,
			string jamType, string segNwValue, bool StressLevel,
			out float x, out float y)
		{
			y = x = 0;
			int n = lls.Count;

			// An empty jam type or fewer than two points gives false and leaves the position at
			// (0, 0).
			if (string.IsNullOrEmpty(jamType) || n < 2)
				return false;

			// Stress-level labels are placed at the centre of the point list.
			if (StressLevel)
			{
				var latLonRepresentative = (LanraVia.Qmv.LatLon)lls.Center;
				CoordinateToPixel(new Coordinate(latLonRepresentative), out x, out y);
				return true;
			}

			// Uses the middle point; for example, 5 points give index 2.
			CoordinateToPixel(new Coordinate(lls[n / 2]), out x, out y);

			// Only route and ferry segments go on to the size check; every other segment succeeds
			// here.
			if (!segNwValue.Equals("route", StringComparison.CurrentCultureIgnoreCase) &&
				!segNwValue.ContainsCaseInvariant("ferry"))
				return true;

			// The box size is divided by twice the degrees per pixel and must exceed 10 pixels per
			// character; for example, a 4-character jam type needs more than 40.
			double sizeInPixels = lls.Boundingbox.Size / (_degPerPixel + _degPerPixel);
			return sizeInPixels > jamType.Length * 10;
		}
		#endregion
	}
}

/*
 * Reads a raster map stored as an SQLite tile database, using a calibration XML file found in the
 * same folder. The parameterless Init reads the last calibration entry into a MapItem with a
 * Mercator sheet calibration, then takes the zoom range from the distinct z values in the tiles
 * table. IsType recognises such a database by its table list. The overriding Init sets the level
 * limits and the full bitmap size and builds a table of page sizes per level. RenderTileAsync uses
 * that table to find the 512-pixel tiles covering the visible source rectangle and draws them,
 * scaled, into the target image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using SylaNor.Maps.Scene;
using SQLite;
using Wj;

namespace SylaNor.Maps.Source.Sqlite
{
	public class OruxmapsTileReader : RasterMapSource, ISqliteMapType
	{
		/// <summary>
		/// Pixel size of the whole map at each level from MinLevel to MaxLevel, filled by
		/// CreatePages.
		/// </summary>
		private Dictionary<int, Size> _pages;

		public SQLiteConnectionEx Connection { private get; set; }
		public MapItem MapInfo { get; private set; }
		
		
		[MethodImpl(MethodImplOptions.NoInlining)] public void Init()
		{
			MapItem mapitem = null;
			string path = Path.GetDirectoryName(Connection.DatabasePath);
			string filename = Directory.GetFiles(path, "*.otrk2.xml", SearchOption.TopDirectoryOnly).FirstOrDefault();
			if (filename != null)
			{
				var otrk = HelperX.DeserialiseXmlString<OruxTracker>(File.ReadAllText(filename), out _);
				if (otrk != null)
				{
					// Only the last calibration entry is used; its bounds become the map area, and
					// its layer level sets both zoom limits until the tiles table replaces them.
					var calibration = (OruxTrackerMapCalibrationOruxTrackerMapCalibration) otrk.MapCalibration.OruxTracker.LastOrDefault().MapCalibration;

					mapitem = new MapItem
					{
						Name = calibration.MapName,
						Layer = 10,
						MinZoomLevel = calibration.layerLevel,
						MaxZoomLevel = calibration.layerLevel,
						AreaEast = (double) calibration.MapBounds.maxLon,
						AreaWest = (double) calibration.MapBounds.minLon,
						AreaNorth = (double) calibration.MapBounds.maxLat,
						AreaSouth = (double) calibration.MapBounds.minLat,
					};

					int width = calibration.MapDimensions.width, height = calibration.MapDimensions.height;

					var calmapinfo = new CalibrationInfo
					{
						CalMode = CalMode.SheetNormal,
						ProjParams = "+proj=merc +lon_0=0 +k=1 +no_defs",
						CalibrationPoints = CalibrationInfo.Create4(mapitem.Area(0d), width, height),
						CalPointsAreLatLon = true,
						PixelHeight = height,
						PixelWidth = width
					};
					mapitem.Calibration = calmapinfo;
				}
			}

			// Without the otrk2.xml calibration file beside the database the map cannot be placed,
			// so MapInfo stays null and the file is not taken as a map.
			if (mapitem == null)
				return;

			// On an empty tiles table, First() below throws.
			string sql = "SELECT DISTINCT z FROM tiles";
			List<OruxmapsTile> tiles = Connection.QueryVec<OruxmapsTile>(sql).OrderBy(q => q.z).ToList();
			mapitem.MinZoomLevel = tiles.First().z;
			// Levels below 2 are raised to 2, so tiles at z 0 to 5 give MinZoomLevel 2 and
			// MaxZoomLevel 5.
			if (mapitem.MinZoomLevel < 2)
			{
				mapitem.MinZoomLevel = 2;
			}
			mapitem.MaxZoomLevel = tiles.Last().z;
			MapInfo = mapitem;
		}


		public bool IsType(List<TableItem> tables)
		{
			// The match needs exactly these two tables, in this order in the list.
			return tables.Count == 2 && tables[0].name == "android_metadata" && tables[1].name == "tiles";
		}

		public override void Init(IMarkEx mark, IMapControlQvx1 mapctrl, ReportProgressDelegate progress)
		{
			base.Init(mark, mapctrl, progress);

			var mi = (MapItem)mark.Mark;
			MaxLevel = mi.MaxZoomLevel;
			// MinLevel is derived from the larger side of the bounding box, not from the tiles
			// table.
			MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
			BitmapSizePixel = new Rectangle(0, 0, mi.Calibration.PixelWidth, mi.Calibration.PixelHeight);
			CreatePages();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public override async Task<bool> RenderTileAsync(LocationArea tile, IGraphicsRendererImg32 graphics, FbB mainlayer, CancellationToken cancellationtoken)
		{
			if (!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken))
			{
				return false;
			}

			var done = false;
			try
			{
				// A level missing from the page table throws here, and the catch below turns that
				// into false.
				var tp = _pages[tile.Level];
				float scale = 1f;
				// The scale halves for each level below MaxLevel, so two levels down gives 0.25
				// and maps full-resolution source pixels to that level's page.
				for (var level = MaxLevel; level > tile.Level; level--)
				{
					scale /= 2f;
				}

				int tileWidth = 512, tileHeight = 512;
				// Rounding up keeps a trailing partial tile, so a 1300-pixel-wide page gives
				// 3 columns and the rightmost 276 pixels are requested too.
				int columns = (tp.Width + tileWidth - 1) / tileWidth;
				int rows = (tp.Height + tileHeight - 1) / tileHeight;

				var range = new Rectangle();
				// Scaling the full-resolution source rectangle and dividing by the tile size gives
				// tile indices; Left 3000 at scale 0.5 gives 1500 / 512, which is column 2.
				range.Left = (int)(_sourceRect.Left * scale / tileWidth);
				if (range.Left < 0)
				{
					range.Left = 0;
				}
				range.Top = (int)(_sourceRect.Top * scale / tileHeight);
				if (range.Top < 0)
				{
					range.Top = 0;
				}
				// Right and Bottom are inclusive indices, clamped to the last column or row of the
				// page.
				range.Right = (int)((_sourceRect.Left + _sourceRect.Width) * scale / tileWidth);
				if (range.Right >= columns)
				{
					range.Right = columns - 1;
				}
				range.Bottom = (int)((_sourceRect.Top + _sourceRect.Height) * scale / tileHeight);
				if (range.Bottom >= rows)
				{
					range.Bottom = rows - 1;
				}

				// With reprojection, tiles are first composed into a separate image and passed to
				// DrawImage afterwards; otherwise they go straight into the target image.
				var image = _needReproject ? new ABj(graphics.Width, graphics.Height) : (ABj) graphics.Image;

				for (var x = range.Left; x <= range.Right; x++)
				{
					for (var y = range.Top; y <= range.Bottom; y++)
					{
						// Checked before each tile query, so a cancelled render stops between
						// queries and reports false.
						if (cancellationtoken.IsCancellationRequested)
						{
							return false;
						}

						var bitmap = QrasterBitmap(x, y, tile.Level);
						if (bitmap == null)
						{
							continue;
						}

						// Tile corners go back to full-resolution pixels and are then mapped
						// linearly into target pixels; at scale 0.5, column 2 starts at source x
						// 2048.
						float left = x * tileWidth / scale;
						float top = y * tileHeight / scale;
						float x1 = (left - _sourceRect.Left) / _sourceRect.Width * graphics.Width;
						float y1 = (top - _sourceRect.Top) / _sourceRect.Height * graphics.Height;
						float right = left + tileWidth / scale;
						float bottom = top + tileHeight / scale;
						float x2 = (right - _sourceRect.Left) / _sourceRect.Width * graphics.Width;
						float y2 = (bottom - _sourceRect.Top) / _sourceRect.Height * graphics.Height;

						var data = new RectangleF(new PointF(x1, y1), new PointF(x2, y2));
						image.MsN(bitmap, data);
					}
				}

				if (_needReproject)
				{
					DrawImage(tile, graphics, (RectangleF)_sourceRect, image);
				}

				done = true;
			}
			catch (Exception)
			{
				/* ignored */
			}
			// Any exception during drawing leaves done false, so the caller gets false instead of
			// the exception.
			return done;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		
		private void CreatePages()
		{
			_pages = new Dictionary<int, Size>();
			var img = BitmapSizePixel;
			var size = img.Size;
			// Each lower level halves width and height with integer division, so 3000x2000 gives
			// 1500x1000 and then 750x500.
			_pages.Add(MaxLevel, size);
			for (var i = MaxLevel - 1; i >= MinLevel; i--)
			{
				size = new Size(size.Width / 2, size.Height / 2);
				_pages.Add(i, size);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ABj QrasterBitmap(int x, int y, int z)
		{
			string sql = "SELECT * FROM tiles WHERE x = ? AND y = ? AND z = ?";
			var res = Connection.QueryVec<OruxmapsTile>(sql, x, y, z).FirstOrDefault();
			// When no row matches, the result comes from EmptyBitmap.Upd instead of a decoded
			// image.
			return res != null ? new ABj((byte[]) res.image) : EmptyBitmap.Upd(x, y, z);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoveTilesToInternalCache(int files, string outputfolder)
		{
			// The files parameter is used as the z value of the query.
			string sql = "SELECT * FROM tiles WHERE z = ?";
			var tiles = Connection.QueryVec<OruxmapsTile>(sql, files);
			int res = 512;

			foreach (var t in tiles)
			{
				// For each tile only a world file is written, named after x_y.png in outputfolder;
				// tile x 1, y 2 gives 2000512 and 5998976.
				string bitmap = string.Format(outputfolder + "\\{0}_{1}.png", t.x, t.y);
				string worldfile = new Worldfile((2000000 + t.x * res), (6000000 - t.y * res)).GetContentToWrite();
				File.WriteAllText(Worldfile.ComputeFilename(bitmap), worldfile);
			}
		}
	}
}

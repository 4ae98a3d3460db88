/*
 * Reads tiled, multi-page TIFF maps through LibTIFF and draws the tiles that cover a requested
 * area. The static factory sends untiled files to StandardRasterMapReader. For tiled files, the
 * constructor keeps the TIFF handle open, records each directory's image and tile size, and writes
 * a text summary to MetaInfo. Init must run before rendering, because it creates the tile cache
 * that ReadTile uses. Each render picks the page whose reduced width fits the limit, reads its
 * tiles through the cache, scales them into the target and reprojects when the base class asks for
 * it.
 */
using Eto.Drawing;
using GeoLibTiffNet;
using LibTiffNet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Proj4CSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static LanraVia.HelperX;
using System.Runtime.InteropServices;

namespace SylaNor.Maps.Source;

public class TiffMapReader:RasterMapSource
{
	IntPtr _tiff;
	Dictionary<string, object> _tags;
	/// <summary>
	/// One image size per TIFF directory, in directory order; the list index is the page number
	/// passed to SetDirectory.
	/// </summary>
	List<Size> _pages;
	List<Size> _tiles;
	/// <summary>
	/// Width limit in source pixels that decides which reduced page is drawn.
	/// </summary>
	int _maxWidthPage = 1000;
	LanraVia.ObjectCache<long, Wj.ABj> _cache;
	/// <summary>
	/// Cache keys do not include the page, so the cache is disposed whenever the requested page
	/// changes.
	/// </summary>
	int _lastPage;

	/// <summary>
	/// The file is opened only to probe tiling and bits per sample, and is closed before a reader
	/// reopens it by path.
	/// </summary>
	public static RasterMapSource Create(object a)
	{
		// check if tiff is tiled
		var tiff = LibTIFF.Open((string)a, "r");
		bool b = LibTIFF.IsTiled(tiff);
		LibTIFF.GetField(tiff, TIFFTAG.BITSPERSAMPLE, out int cd);
		LibTIFF.Close(tiff);
		if (b)
			return new TiffMapReader((string)a);

		return new StandardRasterMapReader((string)a, cd);
	}

	public TiffMapReader(string a)
	{
		// The handle stays open for the reader's lifetime and is closed in Dispose.
		_tiff = LibTIFF.Open(a, "r");
		GetInfos();
		BitmapSizePixel = new Rectangle(0, 0, _pages[0].Width, _pages[0].Height);
	}

	public override void Dispose()
	{
		base.Dispose();
		LibTIFF.Close(_tiff);
		_cache?.Dispose();
	}


	#region i/o

	// read tiff tags
	void GetInfos()
	{
		_tags = new Dictionary<string, object>();
		var sb = new System.Text.StringBuilder();
		bool tiled = LibTIFF.IsTiled(_tiff);
		sb.AppendLine($"Tiled: {tiled}");
		_pages = new List<Size>();
		_tiles = new List<Size>();

		ushort i = 0;
		// SetDirectory fails once i passes the last directory, which ends the loop.
		while (LibTIFF.SetDirectory(_tiff, i))
		{
			LibTIFF.GetField(_tiff, TIFFTAG.IMAGEWIDTH, out int w);
			LibTIFF.GetField(_tiff, TIFFTAG.IMAGELENGTH, out int h);
			_pages.Add(new Size(w, h));
			LibTIFF.GetField(_tiff, TIFFTAG.TILEWIDTH, out int tw);
			LibTIFF.GetField(_tiff, TIFFTAG.TILELENGTH, out int th);
			_tiles.Add(new Size(tw, th));
			if (tiled)
				sb.AppendLine($"{i + 1}: {w}x{h} tile: {tw}x{th}");
			else
				sb.AppendLine($"Page {i + 1}: {w}x{h}");
			i++;
		}

		// These tags are read once after the loop, from whichever directory LibTIFF left current,
		// not per page.
		LibTIFF.GetField(_tiff, TIFFTAG.ROWSPERSTRIP, out uint rows);
		sb.AppendLine($"RowsPerStrip: {rows}");
		LibTIFF.GetField(_tiff, TIFFTAG.BITSPERSAMPLE, out ushort bits);
		sb.AppendLine($"Bits per Sample: {bits}");
		LibTIFF.GetField(_tiff, TIFFTAG.SAMPLESPERPIXEL, out ushort samples);
		sb.AppendLine($"SamplesPerPixel: {samples}");

		MetaInfo = sb.ToString();
	}

	Wj.ABj ReadTile(int x, int y, int page)
	{
		// Without this reset, tiles from another page would be returned for the same x and y.
		if (_lastPage != page)
		{
			_cache.Dispose();
			_lastPage = page;
		}

		// Example: tile column 3, row 7 gives key 30007.
		long key = x * 10000 + y;
		if (((System.Collections.Concurrent.ConcurrentDictionary<long, Wj.ABj>)_cache).ContainsKey(key))
			return _cache.GetItem(key);

		var width = _tiles[page].Width;
		var height = _tiles[page].Height;
		var image = new Wj.ABj(width, height);
		using (var pixels = Wj.Y6L.mTd<Wj.H3X<byte>>(image.l6a()))
			LibTIFF.ReadTileRGBA(_tiff, x * width, y * height, pixels.ImageData);
		image.Wsq(true, true);
		_cache.AddItem(key, image);
		return _cache.GetItem(key);
	}

	Wj.ABj ReadTilePinned(int x, int y, int page)
	{
		if (_lastPage != page)
		{
			_cache.Dispose();
			_lastPage = page;
		}

		long key = x * 10000 + y;
		if (((System.Collections.Concurrent.ConcurrentDictionary<long, Wj.ABj>)_cache).ContainsKey(key))
			return _cache.GetItem(key);

		var width = _tiles[page].Width;
		var height = _tiles[page].Height;
		var pixels = new int[width * height];
		var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
		var address = handle.AddrOfPinnedObject();
		LibTIFF.ReadTileRGBA(_tiff, x * width, y * height, address);
		// The pinned handle and the pixel array are passed to the image together with the tile
		// size.
		var image = new Wj.ABj(handle, pixels, width, height, true, true);
		_cache.AddItem(key, image);
		return _cache.GetItem(key);
	}

	void SwapRedBlue(Wj.H3X<byte> source, ref Wj.H3X<byte> target)
	{
		// Copies source into target with tPf and LPn exchanged and QPH and APg copied unchanged.
		target.tPf = source.LPn;
		target.QPH = source.QPH;
		target.LPn = source.tPf;
		target.APg = source.APg;
	}

	#endregion

	public override void Init(LanraVia.Db.IMarkEx a, IMapControlQvx1 view, LanraVia.ReportProgressDelegate progress)
	{
		// Creates the cache that ReadTile and ReadTilePinned depend on; they cannot be used before
		// Init.
		_cache = new LanraVia.ObjectCache<long, Wj.ABj>(50, "tiff reader tiles");
		base.Init(a, view, progress);
	}

	#region create calibration file

	public void Create(LanraVia.Db.MapItem a)
	{
		// ReadCalibration may overwrite a.Info with EPSG details, so MetaInfo is appended to that
		// text.
		ReadCalibration(a);

		if (string.IsNullOrEmpty(a.Name))
			a.Name = Path.GetFileNameWithoutExtension(a.Url);

		if (string.IsNullOrEmpty(a.Info))
			a.Info = MetaInfo;
		else
			a.Info = a.Info + Environment.NewLine + MetaInfo;
	}

	void ReadCalibration(LanraVia.Db.MapItem a)
	{
		if (_pages?.Count == 0)
			return;

		var minX = _pages[0].Width;
		var maxY = _pages[0].Height;

		string jsonString = null;
		List<List<double>> gcp1 = null;
		bool needLatLon = false;
		int epsgCode = 0;
		int epsgGeog = 0;
		int epsgPrj = 0;
		int epsgVert = 0;
		string geotiffInfo = null;

		// The page 0 size is passed in, and the projection text, control points and EPSG codes
		// come back by reference.
		if (GeoLibTIFF.GetGeoInfos((string)a.Url, minX, maxY, ref jsonString,
			    ref gcp1, ref needLatLon, ref epsgCode,
			    ref epsgGeog, ref epsgPrj, ref epsgVert, ref geotiffInfo))
		{
			var x2 = new LanraVia.Db.ProjParamsEx(null, BelviVo.QvxApp.DatabaseFactory.ProjectionsDb);

			var epsr = (LanraVia.Db.ProjParams)x2.FindEpsg(epsgCode);
			// When the EPSG database has a definition, it replaces the projection text read from
			// the file.
			if (!string.IsNullOrEmpty(epsr.Source))
				jsonString = epsr.Source;

			var jsonString1 = "";
			if (Proj4CSharp.Proj4CSharp.ProjectionFactory(jsonString) is null)
				jsonString1 = "Calibration Projection not readable: " + Proj4CSharp.Proj4CSharp.ProjectionFactoryError;

			LanraVia.HelperX.AddLine(ref jsonString1, "EPSG: " + epsr.Info);
			LanraVia.HelperX.AddLine(ref jsonString1, "EPSG Geog: " + x2.FindEpsg(epsgGeog).Info);
			LanraVia.HelperX.AddLine(ref jsonString1, "EPSG Proj: " + x2.FindEpsg(epsgPrj).Info);
			LanraVia.HelperX.AddLine(ref jsonString1, "EPSG Vert: " + x2.FindEpsg(epsgVert).Info);

			a.Info = jsonString1;

			// Each control point holds longitude at index 2 and latitude at index 3; their
			// bounding box becomes the calibrated area.
			double maxLat = gcp1.Max(c => c[3]);
			double minLat = gcp1.Min(c => c[3]);
			double maxLon = gcp1.Max(c => c[2]);
			double minLon = gcp1.Min(c => c[2]);
			var area = new LanraVia.Geo.LocationArea(maxLat, minLon, minLat, maxLon);

			var info = new LanraVia.Maps.Projection.CalibrationInfo();
			info.CalMode = LanraVia.Maps.Projection.CalMode.CalExtended;
			info.ProjParams = jsonString;
			// Builds four corner points that tie the area's corners to the page 0 pixel size.
			info.CalibrationPoints = LanraVia.Maps.Projection.CalibrationInfo.Create4(area, minX, maxY);
			info.CalPointsAreLatLon = needLatLon;
			a.Calibration = info;
		}
		else if (!string.IsNullOrEmpty(geotiffInfo))
		{
			BelviVo.Helper.Message("No calibration found in Tiff file!" + Environment.NewLine + Environment.NewLine +
			                        geotiffInfo, Eto.Forms.MessageBoxType.Information);
		}

		// This also runs when no geo information was found, so it applies to whatever Calibration
		// the item already holds.
		a.Calibration.PixelWidth = minX;
		a.Calibration.PixelHeight = maxY;

		if (a.Calibration.IsCalibrated)
			a.Calibration.ComputeMapArea(a);
		else
			MapSourceExtensions.ComputeMapArea(a);
	}

	#endregion

	#region render

	public override async Task<bool> RenderTileAsync(LanraVia.Geo.LocationArea tile, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics, Wj.FbB mainlayer, CancellationToken cancellationtoken)
	{
		if (!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken))
			return false;

		// first page that is not wider than the limit
		int page = 0;
		// Each page halves the width, so a source width of 3500 gives 1750 and then 875, which
		// selects page 2.
		while ((_sourceRect.Width >> page) > _maxWidthPage)
			page++;
		// Keeps the index inside the available directories when the file has fewer reduced pages.
		LanraVia.HelperX.Clip(ref page, 0, _pages.Count - 1);
		LibTIFF.SetDirectory(_tiff, (ushort)page);

		float scale = 1f;
		// Example: page 2 gives scale 0.25, the size of that page relative to full resolution.
		for (int i = 0; i < page; i++)
			scale /= 2f;

		var tileWidth = _tiles[page].Width;
		var tileHeight = _tiles[page].Height;
		// Division rounds up so a partial tile at the right or bottom edge is counted and the
		// clamps below can reach it.
		var columns = (_pages[page].Width + tileWidth - 1) / tileWidth;
		var rows = (_pages[page].Height + tileHeight - 1) / tileHeight;

		// range of tiles touched by the source area
		var range = default(Rectangle);
		// The source rectangle is in full-resolution pixels; for example Left 2048 at scale 0.25
		// with 256-pixel tiles gives column 2.
		range.Left = (int)(_sourceRect.Left * scale / tileWidth);
		if (range.Left < 0)
			range.Left = 0;
		range.Top = (int)(_sourceRect.Top * scale / tileHeight);
		if (range.Top < 0)
			range.Top = 0;
		range.Right = (int)((_sourceRect.Left + _sourceRect.Width) * scale / tileWidth);
		// The end index can fall past the last tile, so it is clamped to the last column or row.
		if (range.Right >= columns)
			range.Right = columns - 1;
		range.Bottom = (int)((_sourceRect.Top + _sourceRect.Height) * scale / tileHeight);
		if (range.Bottom >= rows)
			range.Bottom = rows - 1;

		Wj.ABj target;
		// When reprojecting, tiles are drawn into a separate image that DrawImage later warps onto
		// the tile; otherwise they are drawn straight onto the graphics image.
		if (_needReproject)
			target = new Wj.ABj(graphics.Width, graphics.Height);
		else
			target = (Wj.ABj)graphics.Image;

		for (int x = range.Left; x <= range.Right; x++)
		{
			for (int y = range.Top; y <= range.Bottom; y++)
			{
				if (cancellationtoken.IsCancellationRequested)
					return false;

				var image = ReadTile(x, y, page);
				if (image == null)
					continue;

				// Converts the tile's page-pixel origin back to full resolution, then maps it
				// linearly from the source rectangle onto the graphics size.
				float left = x * tileWidth / scale;
				float top = y * tileHeight / scale;
				float x1 = (float)((left - _sourceRect.Left) / _sourceRect.Width * graphics.Width);
				float y1 = (float)((top - _sourceRect.Top) / _sourceRect.Height * graphics.Height);
				float right = left + tileWidth / scale;
				float bottom = top + tileHeight / scale;
				float x2 = (float)((right - _sourceRect.Left) / _sourceRect.Width * graphics.Width);
				float y2 = (float)((bottom - _sourceRect.Top) / _sourceRect.Height * graphics.Height);
				var destination = new RectangleF(new PointF(x1, y1), new PointF(x2, y2));
				target.MsN(image, destination);
			}
		}

		if (_needReproject)
			DrawImage(tile, graphics, _sourceRect, target);

		return true;
	}

	#endregion


}

/*
 * Holds the settings for one map export (scale, resolution, tile-cache options, output format,
 * export area) along with runtime state that is kept out of JSON, and divides the export area into
 * pages stored on the shared Prepare object. CreatePages and PagesForExportArea fill Prepare.Pages
 * with either one page, a grid of pages at a fixed map scale, or one page per user-drawn
 * rectangle. CreateDividingPages re-splits the tile grid of the first page into pages that fit
 * MaxAreaPixelPage. EstimateResolutionFactorForMaxAreapixel reads the first page to set a printing
 * scale factor. Every page method needs Prepare set beforehand.
 */
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.Source;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaNor.Maps.Export
	{
	public class MapExportParameter
		{
		/// <summary>
		/// Values up to 1 mean no fixed scale, so the area is fitted onto one paper page. Values
		/// above 1 are the scale denominator used to split the area into a grid of pages.
		/// </summary>
		public double		PrintRealMapScale { get; set; } = 0d;
		public double		PrintResolutionFactor { get; set; } = 1;
		public int			ExportScalePercent { get; set; } = 100;
		public int			ExportLevel { get; set; } = 10;
		public int			QmzMinLevel { get; set; } = 2;
		public string		QmzKey { get; set; } = null;
		public QmzImageFormat QmzImageFormat { get; set; }
		public bool			QmzCopyFromMap { get; set; } = false;
		public double		LineFactor { get; set; } = 100;
		public double		LabelFactor { get; set; } = 100;
		public double		PoiFactor { get; set; } = 100;
		public bool			PrintOriginalQuality { get; set; } = false;

		public MapExportFormat	Format { get; set; } = MapExportFormat.Printer;

		public ExportWhat		What { get; set; } = ExportWhat.CurrentMapDetail;
		public List<object>		DestParams { get; set; }

		/// <summary>
		/// The JsonIgnore properties below are working state for a single run and are not
		/// serialized with the settings.
		/// </summary>
		[JsonIgnore]
		public IMarkEx FirstMapVisible { get; set; }
		[JsonIgnore]
		public ReportProgressDelegate ReportProgress { get; set; } = null;


		[JsonIgnore]
		public ExportStatus Status { get; set; } = null;

		[JsonIgnore]
		public Preparation Prepare { get; set; }
		[JsonIgnore]
		public LocationArea AreaWgs { get; set; } = null;
		[JsonIgnore]
		public DrawingEx PreviewDrawing { get; set; } = null;
		[JsonIgnore]
		public string Error { get; set; } = null;

		[JsonIgnore]
		public bool PagesWhereEditedByUser { get; set; } = false;


		//---------------------------------------------------------------------

		public void CreateDividingPages()
			{
			// Splitting happens only when PrintOriginalQuality is set; otherwise Prepare.Pages is
			// left as it is.
			if (!PrintOriginalQuality)
				return;

			Preparation.Page p = Prepare.Pages[0];
			int maxWidth = (int)Prepare.MaxAreaPixelPage.Width;
			int maxHeight = (int)Prepare.MaxAreaPixelPage.Height;
			// Pages per direction come from whole tiles per page. For example, 25 tile columns,
			// maxWidth 2048 and TileWidth 256 give 8 tiles per page and 25/8+1 = 4 pages across.
			int pagesX = p.Columns / (maxWidth / Prepare.TileWidth) + 1;
			int pagesY = p.Rows / (maxHeight / Prepare.TileHeight) + 1;
			List<Preparation.Page> pages = new List<Preparation.Page>();
			int tileRowsPerPage = maxHeight / Prepare.TileHeight;
			int tileColumnsPerPage = maxWidth / Prepare.TileWidth;
			for (int pageNo = 0; pageNo < pagesX * pagesY; pageNo++)
				pages.Add(new Preparation.Page());

			for (int row = 0; row < p.Rows; row++)
				{
				int pageRow = row / tileRowsPerPage;
				for (int col = 0; col < p.Columns; col++)
					{
					// The tiles of the source page are stored row by row, so row 2, col 3 with 25
					// columns is index 53.
					int tileIndex = row * p.Columns + col;
					LocationArea entityArea = p.Tiles[tileIndex];
					int pageCol = col / tileColumnsPerPage;
					// Pages are also numbered row by row. With 8 tiles per page, col 10 falls into
					// page column 1.
					int pageIndex = pageRow * pagesX + pageCol;
					pages[pageIndex].Tiles.Add(entityArea);

					// Columns and Rows keep the largest local index plus one, so a partial edge
					// page shrinks. In the example above, col 24 is local column 0 of page column
					// 3, which gives that page 1 column.
					int columns = col % tileColumnsPerPage + 1;
					if (columns > pages[pageIndex].Columns)
						pages[pageIndex].Columns = columns;
					int rows = row % tileRowsPerPage + 1;
					if (rows > pages[pageIndex].Rows)
						pages[pageIndex].Rows = rows;
					}
				}

			foreach (Preparation.Page page in pages)
				{
				// The pixel size of a page follows from its tile count, so later sizing uses the
				// shrunken edge pages.
				page.out_pixel_w = page.Columns * Prepare.TileWidth;
				page.out_pixel_h = page.Rows * Prepare.TileHeight;
				}
			Prepare.Pages = pages;
			}
		//#############################################################################
		public void EstimateResolutionFactorForMaxAreapixel()
			{
			// A scale of exactly 1 sets the factor to 1 directly without reading any page.
			if (PrintRealMapScale == 1d)
				{
				Prepare.info_printingscalefactor = 1d;
				return;
				}
			Preparation.Page page = Prepare.Pages[0];
			// Compares the maximum page size, scaled by PrintResolutionFactor and the used
			// fraction print_fx, with the page's output size. For example, a max width of 4000,
			// factor 1, out_pixel_w 2000 and print_fx 1 give 2. Math.Min keeps both axes within
			// the maximum.
			float pfx = (float)(Prepare.MaxAreaPixelPage.Width * PrintResolutionFactor / page.out_pixel_w * page.print_fx);
			float pfy = (float)(Prepare.MaxAreaPixelPage.Height * PrintResolutionFactor / page.out_pixel_h * page.print_fy);
			Prepare.info_printingscalefactor = Math.Min(pfx, pfy);
			}
		//---------------------------------------------------------------------
		public void CreatePages(Wj.FbB mapSource)
			{
			// For user-edited pages, each drawing entity's segment becomes its own area. oneIsOk
			// makes NewPage add at most one page per rectangle.
			if (PagesWhereEditedByUser)
				{
				List<Preparation.Page> pages = new List<Preparation.Page>();
				foreach (DrawingEntity entity in PreviewDrawing.DREs)
					{
					LocationArea entityAreaWgs = new LocationArea((List<IMarkPoint>)entity.Segment);
					LocationArea entityAreaPixel = MapSourceExtensions.ScreenBoundsToArea(mapSource, entityAreaWgs);
					NewPage(entityAreaPixel, entityAreaWgs, pages, true);
					}
				Prepare.Pages = pages;
				return;
				}

			// Otherwise the single area AreaWgs is paged, starting from an empty list.
			Prepare.Pages = new List<Preparation.Page>();
			LocationArea visibleAreaPixel = MapSourceExtensions.ScreenBoundsToArea(mapSource, AreaWgs);
			NewPage(visibleAreaPixel, AreaWgs, Prepare.Pages, false);
			}
		//---------------------------------------------------------------------
		private void NewPage(LocationArea a1, LocationArea areaWgs, List<Preparation.Page> pages, bool oneIsOk)
			{
			// Paper size known: page by map scale. Otherwise the area is accepted only if it fits
			// inside MaxAreaPixelPage.
			if (Prepare.SizeOnePageMM != null)
				{
				if (PrintRealMapScale <= 1)
					{
					// Metres divided by millimetres, times 1000, gives the scale denominator that
					// fits the area on one page. Math.Max keeps the tighter axis; 2000 m across
					// 200 mm gives 10000.
					double scaleW = areaWgs.WidthInMeter / Prepare.SizeOnePageMM.Width * 1000;
					double scaleH = areaWgs.HeightInMeter / Prepare.SizeOnePageMM.Height * 1000;
					Prepare.out_realmapscale = Math.Max(scaleW, scaleH);
					pages.Add(new Preparation.Page()
						{
						areapixel = a1,
						print_fx = 1,
						print_fy = 1
						});
					}
				else
					{
					Prepare.out_realmapscale = PrintRealMapScale;
					// tmp_w is the paper width in mm at the chosen scale, and total_x is the
					// possibly fractional page count. For example, 5000 m at 25000 gives 200 mm,
					// which on a 190 mm page is 1.05, so the loop runs x = 0 and 1.
					double tmp_w = areaWgs.WidthInMeter / Prepare.out_realmapscale * 1000;
					double tmp_h = areaWgs.HeightInMeter / Prepare.out_realmapscale * 1000;
					double total_x = tmp_w / Prepare.SizeOnePageMM.Width;
					double total_y = tmp_h / Prepare.SizeOnePageMM.Height;
					double topY = a1.North;
					double leftX = a1.West;
					// Pixel width of one full paper page. The last page is clipped to East.
					double newPageWidth = a1.Width / total_x;
					double newPageHeight = a1.Height / total_y;
					for (int x = 0; x < total_x; x++)
						{
						double leftposition = leftX + x * newPageWidth;  // Linke Kante des Rechtecks
						double rightposition = leftposition + newPageWidth; // Rechte Kante des Rechtecks
						if (rightposition > a1.East)
							rightposition = a1.East;

						for (int y = 0; y < total_y; y++)
							{
							// Rows run from North downward, each page being newPageHeight tall and
							// clipped at South.
							double topposition = topY - y * newPageHeight; // Obere Kante des Rechtecks
							double bottomposition = topposition - newPageHeight; // Untere Kante des Rechtecks
							if (bottomposition < a1.South)
								bottomposition = a1.South;

							LocationArea pixelpage = new LocationArea(topposition, leftposition, bottomposition, rightposition)
								{
								Unit = Units.eUnits.Pixel,
								};
							pages.Add(new Preparation.Page()
								{
								areapixel = pixelpage,
								print_fx = x < total_x - 1 ? 1 : total_x - (int)total_x,
								print_fy = y < total_y - 1 ? 1 : total_y - (int)total_y
								});
							// In user-rectangle mode only the first page of the grid is kept.
							if (oneIsOk)
								return;
							// Page creation stops as soon as Prepare.WMO() returns false. At least
							// one page has been added by then, so the empty check below is skipped
							// safely.
							if (!Prepare.WMO())
								return;
							}
						}
					}
				}
			else if (Prepare.MaxAreaPixelPage != null && a1.IsFullyIn(Prepare.MaxAreaPixelPage))
				{
				pages.Add(new Preparation.Page()
					{
					areapixel = a1
					});
				}

			// pages may already hold pages from earlier rectangles, so this throws only when no
			// page exists at all.
			if (pages.Count == 0)
				throw new Exception("No export page could be created.");
			}
		//#############################################################################
		public void PagesForExportArea(LocationArea visibleArea)
			{
			// Mirrors NewPage, but takes the pixel area directly, writes to Prepare.Pages and has
			// no single-page stop.
			Prepare.Pages = new List<Preparation.Page>();
			if (Prepare.SizeOnePageMM != null)
				{
				if (PrintRealMapScale > 1)
					{
					Prepare.out_realmapscale = PrintRealMapScale;

					double tmp_w = AreaWgs.WidthInMeter / Prepare.out_realmapscale * 1000;
					double tmp_h = AreaWgs.HeightInMeter / Prepare.out_realmapscale * 1000;
					double total_x = tmp_w / Prepare.SizeOnePageMM.Width;
					double total_y = tmp_h / Prepare.SizeOnePageMM.Height;

					double bound_north = visibleArea.North;
					double bound_west = visibleArea.West;
					double bound_width = visibleArea.Width / total_x;
					double bound_height = visibleArea.Height / total_y;
					for (int x = 0; x < total_x; x++)
						{
						double leftposition = bound_west + x * bound_width;
						double rightposition = leftposition + bound_width;
						if (rightposition > visibleArea.East)
							rightposition = visibleArea.East;

						for (int y = 0; y < total_y; y++)
							{
							double topposition = bound_north - y * bound_height;
							double bottomposition = topposition - bound_height;
							if (bottomposition < visibleArea.South)
								bottomposition = visibleArea.South;

							LocationArea pixelpage = new LocationArea(topposition, leftposition, bottomposition, rightposition)
								{
								Unit = Units.eUnits.Pixel,
								};
							Prepare.Pages.Add(new Preparation.Page
								{
								areapixel = pixelpage,
								print_fx = x < total_x - 1 ? 1 : total_x - (int)total_x,
								print_fy = y < total_y - 1 ? 1 : total_y - (int)total_y
								});
							if (!Prepare.WMO())
								return;
							}
						}
					}
				else
					{
					double scaleW = AreaWgs.WidthInMeter / Prepare.SizeOnePageMM.Width * 1000;
					double scaleH = AreaWgs.HeightInMeter / Prepare.SizeOnePageMM.Height * 1000;
					Prepare.out_realmapscale = Math.Max(scaleW, scaleH);

					Prepare.Pages.Add(new Preparation.Page
						{
						areapixel = visibleArea,
						print_fx = 1,
						print_fy = 1
						});
					}
				}
			else if (Prepare.MaxAreaPixelPage != null && visibleArea.IsFullyIn(Prepare.MaxAreaPixelPage))
				{
				Prepare.Pages.Add(new Preparation.Page
					{
					areapixel = visibleArea
					});
				}

			if (Prepare.Pages.Count == 0)
				throw new Exception("No export page could be created.");
			}
		//---------------------------------------------------------------------
		public bool ToPrinter
		   {
		   get { return Format == MapExportFormat.Printer; }
		   }

		public bool ParameterIsOk
			{
			get
				{
				switch (What)
					{
					// The default value of the enum is accepted along with the named values.
					case default(ExportWhat):
					case ExportWhat.MainmapExtents:
					case ExportWhat.CurrentMapDetail:
					case ExportWhat.SelectWithRectangle:
					case ExportWhat.CurrentSelection:
						return true;
					default:
						return false;
					}
				}
			}

		public override string ToString()
			{
			// A set Error replaces the normal text. Otherwise the result is Prepare's text,
			// possibly null, with the copy source appended when set.
			if (!string.IsNullOrEmpty(Error))
				return Error;
			string s = Prepare != null ? Prepare.ToString() : null;
			if (QmzCopyFromMap && FirstMapVisible != null)
				s += "#Copy from " + FirstMapVisible.Mark.Name;
			return s;
			}

		//#####################################################################
		public MapExportParameter()
			{
			}
		}
	}

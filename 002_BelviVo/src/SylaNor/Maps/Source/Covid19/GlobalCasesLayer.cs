/*
 * Downloads or reuses a cached CSV of dated per-region counts and turns it into map icons, each
 * sized and colored by the count and daily change chosen by the static Mode, with a chart of that
 * region's history attached. Init creates the way renderer and the icon renderer and keeps the
 * mark; the first DrawAsync then calls LoadData, which fills _data and calls ShowByCountry.
 * ShowByCountry and ShowLatest both rebuild every icon on a worker task, swap them into the icon
 * renderer and request a render. An options change repeats the rebuild from the data already
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Import;
using LanraVia.Xy;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source.Covid19
{
	public class GlobalCasesLayer : VectorMapSource
	{
		/// <summary>
		/// Passed as the column mapping to ImportCsv in LoadData; four of the eight pairs use the
		/// same string on both sides.
		/// </summary>
		private List<Tuple<string, string>> JH_CsvToMarkMapping = new List<Tuple<string, string>>
		{
			new Tuple<string, string>(Wj.SJ0.Q903(30924), Wj.SJ0.Q903(30936)),
			new Tuple<string, string>(Wj.SJ0.Q903(30956), Wj.SJ0.Q903(30988)),
			new Tuple<string, string>(Wj.SJ0.Q903(31020), Wj.SJ0.Q903(31052)),
			new Tuple<string, string>(Wj.SJ0.Q903(31082), Wj.SJ0.Q903(31082)),
			new Tuple<string, string>(Wj.SJ0.Q903(31092), Wj.SJ0.Q903(31104)),
			new Tuple<string, string>(Wj.SJ0.Q903(31114), Wj.SJ0.Q903(31114)),
			new Tuple<string, string>(Wj.SJ0.Q903(29998), Wj.SJ0.Q903(29998)),
			new Tuple<string, string>(Wj.SJ0.Q903(30060), Wj.SJ0.Q903(30060))
		};

		private WaysRenderer _renderer;
		private MapmarksRendererWorld _iconRenderer;
		/// <summary>
		/// Null until an import succeeds; DrawAsync treats null as the cue to load, and
		/// ShowByCountry reads it, so a rebuild must not run before LoadData has filled it.
		/// </summary>
		private List<CovidData> _data;

		/// <summary>
		/// Casts its argument to IMark, so any other type throws; compares the name with the same
		/// string that JH_Drawing uses as its Name.
		/// </summary>
		public static bool zpe(object a)
		{
			return ((LanraVia.Db.IMark) a).Name == Wj.SJ0.Q903(30698);
		}

		/// <summary>
		/// Static, so one Mode drives size, color and labels for every instance of this layer.
		/// </summary>
		public static eMode Mode { get; set; } = eMode.Cases;

		/// <summary>
		/// Returns the localized label for the current Mode, or a fixed string for any other value.
		/// </summary>
		internal static string npz()
		{
			if (Mode == eMode.Cases) return Localiztion.Text(Wj.SJ0.Q903(29874));
			if (Mode == eMode.Recovered) return Localiztion.Text(Wj.SJ0.Q903(29958));
			if (Mode == eMode.Deaths) return Localiztion.Text(Wj.SJ0.Q903(30020));
			return Wj.SJ0.Q903(1490);
		}

		public static LanraVia.Db.IMarkEx MarkexForUpdate { get; set; }
        
		/// <summary>
		/// Built once at type initialization from a fresh Drawing returned by the JH_Drawing
		/// getter.
		/// </summary>
		public static DrawingEx JH_DrawingEx { get; } = new DrawingEx(JH_Drawing, null) { LegendFile = Wj.SJ0.Q903(30598) };

		/// <summary>
		/// Builds a new Drawing on each read rather than caching one.
		/// </summary>
		private static LanraVia.Db.Drawing JH_Drawing
		{
			get
			{
				var d = new LanraVia.Db.Drawing();
				d.Name = Wj.SJ0.Q903(30698);
				d.Info = Wj.SJ0.Q903(30206);
				d.Source = Wj.SJ0.Q903(30742);
				d.Layer = 10001;
				// The literal is above int.MaxValue, so unchecked is needed, and the stored int is
				// negative.
				d.Flags = unchecked((int) 0x80000250);
				return d;
			}
		}

		public override int DrawOrder => 1000;

		/// <summary>
		/// Both renderers must exist before ShowByCountry or HitTest runs, which is why they are
		/// created here ahead of base.Init.
		/// </summary>
		public override void Init(LanraVia.Db.IMarkEx markEx, IMapControlQvx1 map_control, ReportProgressDelegate report_progress)
		{
			MinLevel = 0;
			MaxLevel = 32;
            _renderer = new WaysRenderer(map_control);
            SylaNor.Maps.World.RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _renderer);
            _iconRenderer = new MapmarksRendererWorld(map_control, Wj.SJ0.Q903(30882));
            SylaNor.Maps.World.RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _iconRenderer);
            // Static, so a later Init on another instance replaces the stored mark.
            MarkexForUpdate = markEx;
            base.Init(markEx, map_control, report_progress);
        }

		public override void ApplyChange(LanraVia.Db.IMarkEx markex, WhatsChanging whats_changing)
		{
			// Other kinds of change are ignored; the rebuild runs off the calling thread.
			if (whats_changing != WhatsChanging.Options) return;
			Task.Run(() => ShowByCountry());
		}

        /// <summary>
        /// Casts to CovidData and returns 0 when Mode is none of the three known values.
        /// </summary>
        internal static int CountForMode(object a)
		{
			if (Mode == eMode.Cases) return ((CovidData) a).Confirmed;
			if (Mode == eMode.Recovered) return ((CovidData) a).Recovered;
			if (Mode == eMode.Deaths) return ((CovidData) a).Deaths;
			return 0;
		}

		/// <summary>
		/// Reads one entry of a History tuple, whose layout is date, confirmed, recovered, deaths,
		/// then the confirmed, recovered and death percentages.
		/// </summary>
		internal static double q1d(
			Tuple
				<System.DateTime,int,int,int,double,double,double> a)
		{
			if (Mode == eMode.Cases) return a.Item2;
			if (Mode == eMode.Recovered) return a.Item3;
			if (Mode == eMode.Deaths) return a.Item4;
			return 0;
		}

		internal static double E1s(object a)
		{
			if (Mode == eMode.Cases) return ((CovidData) a).CasesPrevDayPercent;		
			if (Mode == eMode.Recovered) return ((CovidData) a).RecoveredPrevDayPercent;
			if (Mode == eMode.Deaths) return ((CovidData) a).DeathPrevDayPercent;
			return 0;
		}
		
		/// <summary>
		/// Data is loaded only once; if loading fails or finds no file, _data stays null and the
		/// next draw tries again.
		/// </summary>
		protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
		{
			if (_data == null)
			{
				_reportProgress(Wj.SJ0.Q903(178218) + MarkEx.Mark.Name, eReportStatus.Busy, 0);
				await LoadData();
				_reportProgress("", eReportStatus.Ready, 0);
			}
			await base.DrawAsync(cancellationtoken, graphics);
		}

		private async Task LoadData()
		{
			string csv_filepath = null;
			try
			{
				// Splits the day into four six-hour slots, so 14:00 gives 2, and each slot gets
				// its own cache file name, forcing a fresh download.
				var min = DateTime.Now.Hour / 6;
				var last_file_name = string.Concat(
					Path.GetFileNameWithoutExtension(Wj.SJ0.Q903(30742)),
					Wj.SJ0.Q903(472),
					DateTime.Now.ToString(Wj.SJ0.Q903(178198)),
					Wj.SJ0.Q903(472),
					min.ToString(),
					Path.GetExtension(Wj.SJ0.Q903(30742)));
				csv_filepath = Path.Combine(BelviVo.QvxApp.DownloadsDir, last_file_name);
				
				// A file under 100 bytes counts as a failed earlier download; File.Create
				// truncates it before the new download is written.
				if (!File.Exists(csv_filepath) || new System.IO.FileInfo(csv_filepath).Length < 100) // download file into cache
				{
					using (var f = File.Create(csv_filepath))
					{
				        await LanraVia.HelperWeb.DownloadFile(Wj.SJ0.Q903(30742), f, null, false); 
					}
                }
				if (File.Exists(csv_filepath))
				{
					_data = await new LanraVia.Import.CsvImporter(_reportProgress, new LanraVia.Import.CsvImporter.Settings()).ImportCsv<CovidData>(csv_filepath, JH_CsvToMarkMapping);
					ShowByCountry();
				}
			}
			catch (Exception e)
			{
				// Errors are shown without rethrowing, and _data keeps its previous value.
				BelviVo.Helper.ShowErrorMessage(e, false, null);
			}
		}
		
		public override async Task HitTest(object parameter, List<IMarkEx> hits)
		{
			// Only area queries reach the icon renderer; any other parameter leaves hits
			// unchanged.
			if (parameter is LocationArea)
			{
				_iconRenderer.HitTest(parameter, hits);
			}
		}

		void ShowByCountry()
		{
			Task.Run(() =>
			{
				// The way renderer is cleared before the rebuild and committed by MarkAllInView only after
				// the icons are replaced, and then a render is requested.
				_renderer.Iyi();
				var l = new List<WaypointEx>();
				// One icon per distinct region name that Countries.FindName resolves; names it
				// cannot resolve get no icon.
				var regions = _data.Select(_ => _.CountryRegions).Distinct().ToList();
				foreach (var region in regions)
				{
					var country = (Countries.Country) Countries.FindName(region);
					if (country == null)
						continue;
					var data = _data.Where(_ => _.CountryRegions == region).ToList();
					// The row with the latest Datetime for this region is changed in place, so its
					// new position and style also remain in _data.
					var latestdata = data.OrderBy(_ => _.Datetime).LastOrDefault();
					// The icon sits at the center of the country's bounding box, not at
					// coordinates from the CSV.
					var center = ((LocationArea) country.BoundingBox).Center;
					latestdata.Lat = center.Latitude;
					latestdata.Lon = center.Longitude;
					// Region names containing this string always get a negative longitude,
					// whatever sign the center had.
					if (latestdata.CountryRegions.ContainsCaseInvariant(Wj.SJ0.Q903(31136)))
						latestdata.Lon = -Math.Abs(latestdata.Lon);
					latestdata.Symbol = Wj.SJ0.Q903(31160);
					// History takes every row with the same Key and at least one confirmed case,
					// in _data order; the three percentage slots stay zero until
					// CalculatePercentages fills them.
					latestdata.History = _data.Where(_ => _.Key == latestdata.Key && _.Confirmed > 0)
						.Select(_ => new Tuple<System.DateTime, int, int, int, double, double, double>(_.Datetime, _.Confirmed, _.Recovered, _.Deaths, 0, 0, 0))
						.ToList();

					CalculatePercentages(latestdata);
					latestdata.Color1 = GetColor(latestdata);
					// Halves the GetSize result, so country icons range from 50 to 225.
					latestdata.Size1 = GetSize(latestdata) / 2;
					latestdata.Flagstyle = 2;
					latestdata.Flags = 1136;

					var w = new WaypointEx(latestdata, null) { LegendFile = Wj.SJ0.Q903(30598) };
					w.MoreData = new MoreData
					{
						XYData = CreateCurves(latestdata),
						XYSettings = new DiagranSettings { Showmenu = false, XAxisMode = XAxisMode.DateTime, YAxisMode = YAxisMode.Scale },
						DetailsMoreDataFunc = (p) => new MoreInfoCovid(p)
					};
					l.Add(w);
				}

				_iconRenderer.Clear();
				_iconRenderer.AddMarks(l.ToArray());
				_renderer.MarkAllInView();
				_mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
			});
		}

        /// <summary>
        /// Unlike ShowByCountry, this uses each row's own coordinates for the latest date, skips
        /// rows whose coordinate is not valid, and keeps the full size.
        /// </summary>
        void ShowLatest()
		{
			Task.Run(() =>
			{
			    _renderer.Iyi();
				var cd = _data.Max(_ => _.Datetime);
				var data = _data.Where(_ => _.Datetime == cd && _.Coordinate.IsOk).ToList();
				var l = new List<WaypointEx>();
				foreach (var d in data)
				{
					if (d.CountryRegions.ContainsCaseInvariant(Wj.SJ0.Q903(31136)))
						d.Lon = -Math.Abs(d.Lon);
					d.Symbol = Wj.SJ0.Q903(31160);
					d.History = _data.Where(_ => _.Key == d.Key && _.Confirmed > 0)
						.Select(_ => new Tuple<System.DateTime, int, int, int, double, double, double>(_.Datetime, _.Confirmed, _.Recovered, _.Deaths, 0, 0, 0))
						.ToList();

					CalculatePercentages(d);
					d.Color1 = GetColor(d);
					d.Size1 = GetSize(d);
					d.Flagstyle = 2;
					d.Flags = 1136;

					var w = new WaypointEx(d, null) { LegendFile = Wj.SJ0.Q903(30598) };
					w.MoreData = new MoreData
					{
						XYData = CreateCurves(d),
						XYSettings = new DiagranSettings { Showmenu = false, XAxisMode = XAxisMode.DateTime, YAxisMode = YAxisMode.Scale },
						DetailsMoreDataFunc = (p) => new MoreInfoCovid(p)
					};
					l.Add(w);
				}

				_iconRenderer.Clear();
				_iconRenderer.AddMarks(l.ToArray());	
				_renderer.MarkAllInView();
				_mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
			});
		}

		/// <summary>
		/// Builds five curves: confirmed, a hidden confirmed-percentage curve, recovered, deaths
		/// and a hidden death-percentage curve; the recovered percentage is not charted.
		/// </summary>
		private List<CurveData> CreateCurves(CovidData a)
		{
			var l = new List<CurveData>();
			var t = Localiztion.Text(Wj.SJ0.Q903(30076));
			var name = Localiztion.Text(Wj.SJ0.Q903(29874));
			var xy = new LanraVia.Geo.Segment();
			foreach (var h in a.History)
			{
				xy.Add(new LanraVia.Db.Trackpoint { Datetime = h.Item1, Pos = h.Item2 });
			}

			l.Add(new LanraVia.Xy.CurveData() { Data = xy, Name = name, Color = System.Drawing.Color.DarkOrange.ToArgb() });

			var xy1 = new LanraVia.Geo.Segment();
			foreach (var h in a.History)
			{
				// Percentages are truncated to int, so 12.7 becomes 12.
				xy1.Add(new LanraVia.Db.Trackpoint { Datetime = h.Item1, Pos = (int) h.Item5 });
			}

			l.Add(new LanraVia.Xy.CurveData() { Data = xy1, Name = t + name, Color = System.Drawing.Color.DarkOrange.ToArgb() , Visible = false});


			name = Localiztion.Text(Wj.SJ0.Q903(29958));
			var xy2 = new LanraVia.Geo.Segment();
			foreach (var h in a.History)
			{
				xy2.Add(new LanraVia.Db.Trackpoint { Datetime = h.Item1, Pos = h.Item3 });
			}

			l.Add(new LanraVia.Xy.CurveData() { Data = xy2, Name = name, Color = System.Drawing.Color.Green.ToArgb() });

			name = Localiztion.Text(Wj.SJ0.Q903(30020));
			var xy3 = new LanraVia.Geo.Segment();
			foreach (var h in a.History)
			{
				xy3.Add(new LanraVia.Db.Trackpoint { Datetime = h.Item1, Pos = h.Item4 });
			}

			l.Add(new LanraVia.Xy.CurveData() { Data = xy3, Name = name, Color = System.Drawing.Color.Red.ToArgb() });

			var xy4 = new LanraVia.Geo.Segment();
			foreach (var h in a.History)
			{
				xy4.Add(new LanraVia.Db.Trackpoint { Datetime = h.Item1, Pos = (int)h.Item7 });
			}

			l.Add(new LanraVia.Xy.CurveData() { Data = xy4, Name = t + name, Color = System.Drawing.Color.Red.ToArgb(), Visible = false });
			return l;
		}

		/// <summary>
		/// Compares each History entry with the one before it, so the first entry keeps zero
		/// percentages; a previous count of zero or a change that is not positive also gives zero.
		/// For example, 200 confirmed followed by 230 gives (230-200)/200*100 = 15.0.
		/// </summary>
		private void CalculatePercentages(CovidData a)
		{
			for (int i = 1; i < a.History.Count; i++)
			{
                var p = a.History[i - 1];
				var c = a.History[i];
				double re = c.Item3-p.Item3;
				var rp = p.Item3 != 0 && re > 0 ? re / p.Item3 * 100.0 : 0.0;
				double de = c.Item4-p.Item4;
				var dp = p.Item4 != 0 && de > 0 ? de / p.Item4 * 100.0 : 0.0;
				double ce = c.Item2 - p.Item2;
				var cp = p.Item2 != 0 && ce > 0 ? ce / p.Item2 * 100.0 : 0.0;
                var x = new Tuple<System.DateTime, int, int, int, double, double, double>(c.Item1, c.Item2, c.Item3,
					c.Item4, cp, rp, dp);
				a.History[i] = x;
			}
		}

		/// <summary>
		/// Steps by powers of ten from 100: a count below 10 gives 100, 10 to 99 gives 150, 100 to
		/// 999 gives 200, and so on up to 450 for 10,000,000 or more.
		/// </summary>
		private int GetSize(CovidData latestdata)
		{
			var size = 50;
			if (CountForMode(latestdata) >= 100)
			{
				if (CountForMode(latestdata) >= 1000)
				{
					if (CountForMode(latestdata) >= 10000)
					{
						if (CountForMode(latestdata) >= 100000)
						{
							if (CountForMode(latestdata) >= 1000000)
							{
								if (CountForMode(latestdata) >= 10000000)
								{
									return 400+size;
								}

								return 350 + size;
							}

							return 300 + size;
						}

						return 250 + size;
					}

					return 200 + size;
				}

				return 150 + size;
			}

			if (CountForMode(latestdata) >= 10)
				return 100 + size;

			return 50 + size;
		}

        /// <summary>
        /// Picks one of eight colors with alpha 200: grey when both the daily percentage and the
        /// count are zero, otherwise a band by percentage.
        /// </summary>
        private int GetColor(CovidData a)
        {
	        var c = 200;
	        var cp = E1s(a);
	        
	        if (cp == 0 && CountForMode(a) == 0)
	        {
		        return LanraVia.HelperX.Argb2Color (c,100, 100, 100);
	        }

            // The negated test also catches NaN, not only negative percentages.
            if (!(cp >= 0))
                return LanraVia.HelperX.Argb2Color (c,1, 255, 1);
            if (cp < 5)
	            return LanraVia.HelperX.Argb2Color (c,180, 255, 1);
            // Upper bounds are exclusive, so exactly 15 percent falls into the band below 25.
            if (cp < 15)
	            return LanraVia.HelperX.Argb2Color (c,255, 216, 1);
            if (cp < 25)
                return LanraVia.HelperX.Argb2Color (c,255, 128, 1);
            if (cp < 45)
                return LanraVia.HelperX.Argb2Color (c,255, 1, 1);
            if (cp < 100)
				return LanraVia.HelperX.Argb2Color (c,255, 1, 220);
            return LanraVia.HelperX.Argb2Color (c,113, 1, 145);
		}
	}
}

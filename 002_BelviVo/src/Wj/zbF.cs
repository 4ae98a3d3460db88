/*
 * Keeps one render job per tile key for a map overlay layer, renders each job's area into an
 * image, and asks the map control to repaint when results change. C1qz syncs the job set with the
 * wanted tile keys, cancelling dropped jobs and adding new ones with fresh cancellation sources.
 * DoJob renders a single job, reusing images from a cache keyed by level key. N1qD clears that
 * cache and calls iCQ(false) on every job so all are rendered again. For map items with
 * UseServerAuto set, a repeating timer triggers that reset, and Dispose stops the timer and
 * cancels every job.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using BelviVo.Settings;

using Eto.Drawing;

using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;

using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SylaNor.Maps.Source;

using QvWpd;

namespace Wj
{
	public class zbF : Iwz, System.IDisposable
	{

		private ConcurrentDictionary<string, tbj> jobs;
		private object tile;
		private object mapControl;
		private ObjectCache<string, ABj> imageCache;



		private object refreshTimer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public zbF(FbB tile, IMapControlQvx1 mapControl)
		{
			this.tile = tile;
			this.mapControl = mapControl;

			jobs = new ConcurrentDictionary<string, tbj>();

			// The cache name includes the mark name, so each layer's images are cached under their
			// own name.
			imageCache = new ObjectCache<string, ABj>(500, "PreRenderJobService.Images." + tile.MarkEx.Mark.Name);
			if (tile.MarkEx is MapEx)
			{
				if ((tile.MarkEx.Mark as MapItem).UseServerAuto)
				{
					// 120000 ms is two minutes; the timer first fires after one interval and then
					// repeats at that interval.
					int iTickInterval = 120000;
					refreshTimer = new Timer(OnRefreshTimer, null, iTickInterval, iTickInterval);
				}
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Timer timer;
			// The timer is only created for UseServerAuto map items, so the as-cast skips the null
			// case.
			if ((timer = refreshTimer as Timer) != null)
				timer.Dispose();

			foreach (var x in jobs)
			{
				var y = x.Value;
				if (y == null)
					continue;
				var z = y.zC5();
				if (z != null)
					z.Cancel();
			}

			jobs.Clear();

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRefreshTimer(object state)
		{
			N1qD();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RequestRenderLayer()
		{
			(mapControl as WorldGlobeOGL).TilePreparerLoop.mCA();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool K1p1()
		{
			return invalidated;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void O1pH(bool value)
		{
			invalidated = value;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICollection<tbj> w1p0()
		{
			return jobs.Values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task DoJob(tbj job)
		{
			// These early exits leave Busy untouched. Busy is set before the first await, so a
			// second call on the same job returns while a render is still running.
			if (job.zC5().IsCancellationRequested)
				return;

			if ((mapControl as IMapControlQvx1).Layer.Basemap == null)
				return;

			if (job.gCl())
				return;

			if (job.Busy)
				return;

			job.Busy = true;

			bool repaint = false;

			if (((FbB)tile).Visible)
			{
				ABj cachedImage;
				if (imageCache.TryGetValue(job.AEW().LevelKey, out cachedImage))
				{
					job.Image = cachedImage;
					repaint = true;
				}
				else if ((mapControl as IMapControlQvx1).Layer.Basemap != null)
				{
					// The renderer is sized to the basemap's original tile pixels so the overlay
					// image matches the basemap tiles.
					Size tileSize = ((FbB)(mapControl as IMapControlQvx1).Layer.Basemap).OriginalTilePixelSize;

					var renderer = new GraphicsRendererImg32OpenCv(tileSize.Width, tileSize.Height, BelviVo.QvxApp.Settings.Maps.TileSegmentCount, true);
					renderer.NeedBackground = MapSourceExtensions.IsClipping((FbB)tile);

					try
					{
						await ((FbB)tile).RenderTileAsync(job.AEW(), renderer, null, job.zC5().Token).ConfigureAwait(false);

						if (((FbB)tile).MarkEx is MapEx)
						{
							var overlayAlpha = (((FbB)tile).MarkEx.Mark as MapItem).OverlayAlpha;
							if (overlayAlpha != byte.MaxValue)
							{
								((ABj)renderer.Image).S6P(overlayAlpha);
							}
						}

						if (!((ABj)renderer.Image).V6p() && !((ABj)renderer.Image).s6G())
							job.AEW().FullyCovering = true;
					}
					catch (Exception)
					{
					}

					// The empty catch swallows render errors, including cancellation, so this
					// check decides the outcome. A V6p image or a cancelled token drops the image,
					// and a repaint happens only if an image was shown before.
					if (((ABj)renderer.Image).V6p() || job.zC5().Token.IsCancellationRequested)
					{
						repaint = job.Image != null;
						job.Image = null;
					}
					else
					{
						job.Image = (ABj)renderer.Image;
						// Images are only cached when this setting is on.
						if (BelviVo.QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
							imageCache.AddItem(job.AEW().LevelKey, job.Image);
						repaint = true;
					}
				}
			}
			else
			{
				// For a hidden tile the existing image is kept, and a repaint is requested only if
				// there is one.
				repaint = job.Image != null;
			}

			if (repaint)
				(mapControl as IMapControlQvx1).RequestRenderLoop(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);

			// These steps run whether or not anything was rendered, so the job is released and the
			// preparer loop is called again.
			job.iCQ(true);
			job.Busy = false;
			RequestRenderLayer();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void C1qz(Dictionary<string, LocationArea> tiles)
		{
			int adds = 0;

			// ConcurrentDictionary allows removal during enumeration. For example, with jobs {a,b}
			// and tiles {b,c}, job a is cancelled and removed, c is added, and adds is 1.
			foreach (var item in jobs)
			{
				if (!tiles.ContainsKey(item.Key))
				{
					jobs.TryRemove(item.Key, out var job);

					job.zC5().Cancel();
				}
			}

			foreach (var key in tiles.Keys)
			{
				if (!jobs.ContainsKey(key))
				{
					var newJob = new tbj();
					newJob.XEe(tiles[key]);
					newJob.rCd(new CancellationTokenSource());
					jobs.TryAdd(key, newJob);

					adds++;
				}
			}

			if (adds > 0)
			{
				// Statistics are refreshed here only while no job is busy.
				if (RunningJobCount() == 0)
					(tile as FbB).UpdateRenderStatistic();
				RequestRenderLayer();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void N1qD()
		{
			y1q4();

			foreach (var job in jobs.Values)
			{
				job.iCQ(false);
			}

			O1pH(false);

			(tile as FbB).UpdateRenderStatistic();
			RequestRenderLayer();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void y1q4()
		{
			imageCache.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ABj U1qU(string key)
		{
			// Returns null both for an unknown key and for a job that has no image.
			if (jobs.ContainsKey(key))
			{
				return jobs[key].Image;
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int b1qJ()
		{
			return jobs.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int PendingJobCount()
		{
			// Counts every job whose gCl is false, busy ones included.
			return jobs.Count(entry => !entry.Value.gCl());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int RunningJobCount()
		{
			return jobs.Count(entry => entry.Value.Busy);
		}

		bool invalidated;
	}
}

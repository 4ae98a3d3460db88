/*
 * Draws one track as a vector map layer, using a world-space polyline renderer for the line and a
 * mark renderer for its labels, and reports mouse hits on the track. Init must run first: it
 * stores the map control, adds both renderers to RenderObjectsWorld without duplicates, sends the
 * whole track to the line renderer, then builds the labels. HitTest matches a LocationArea against
 * the track's points before its lines. The DrawOrder getter reads _lineRenderer, so it needs Init
 * to have run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using Wj;

namespace SylaNor.Maps.Source
{
	public class TrackLayerVbo : VectorMapSource
	{
		private MapmarksRendererWorld _labelRenderer;
		private PolylineRenderer _lineRenderer;

		public override LocationArea Boundingbox => MarkEx.BoundingBox;

		public override void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate ireportprogress)
		{
			_mapControl = mapControl;
			_reportProgress = ireportprogress;
			MarkEx = markEx;

			TilePreparer = new TilePreparer();
			(MarkEx.Mark as IMarkStyle).SetDefaultStyle(false);

			_lineRenderer = new PolylineRenderer(_mapControl);
			RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _lineRenderer);

			_labelRenderer = new MapmarksRendererWorld(_mapControl, (markEx.Mark as IMark).Name);
			RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _labelRenderer);

			// The line renderer is created first, so this full-change pass has something to
			// receive it.
			_lineRenderer.ApplyChange(MarkEx, WhatsChanging.Everything);

			Visible = !MarkEx.Hidden;
			DrawOrder = 40000;

			xx9();
		}


		public override async Task HitTest(object parameter, List<IMarkEx> hits)
		{
			if (parameter is LocationArea la)
			{
				if (la.IsIntersecting(Boundingbox))
				{
					// Points use half the area width as tolerance, lines a fifth: a width of 10
					// gives 5 for points and 2 for lines.
					int hitPoint = (MarkEx.Track as Segments).HitPoint(la.Center, la.Width / 2);
					if (hitPoint >= 0)
					{
						var p = new TrackpointEx((MarkEx.Track as Segments).GetPoint(hitPoint) as Trackpoint, (this.MarkEx) as TrackEx);
						p.MouseHit = new MouseHit() { PointIdx = hitPoint, IdxLast = (MarkEx.Track as Segments).CountPoints - 1 };
						hits.Add(p);
						hits.Add(MarkEx);
					}


					int hitLine = (MarkEx.Track as Segments).HitLine(la.Center, (la.Width / 5), true);
					if (hitLine >= 0)
					{
						MarkEx.MouseHit = new MouseHit() { LineIdx = hitLine };
						// After a point hit, the point and the track are already in hits, so only
						// a line-only hit adds them here.
						if (hitPoint < 0)
						{
							hits.Add(MarkEx);
							var p = new TrackpointEx((MarkEx.Track as Segments).GetPoint(hitLine) as Trackpoint, (this.MarkEx) as TrackEx);
							hits.Add(p);
						}
					}
				}
			}
			else
			{
				if (MapSourceExtensions.IsHit(this, parameter))
				{
					hits.Add(MarkEx);
				}
			}
		}

		public override int DrawOrder
		{
			// While the line is hovered, 15000 is added, so the default of 40000 reads as 55000.
			get => base.DrawOrder + (_lineRenderer.IsMouseOver ? 15000 : 0);
			set
			{
				base.DrawOrder = value;
			}
		}

		private void xx9()
		{
			_labelRenderer.Clear();
			// Labels are rebuilt only when this flag is clear in the mark's Flags.
			if (HelperX.IsFlagNotSet((MarkEx.Mark as IMark).Flags, 8388608))
			{
				_labelRenderer.KZN(MarkEx); //Do labels
			}
		}


		/// <summary>
		/// Only the printing path draws here; otherwise the method returns without drawing.
		/// </summary>
		protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
		{
			if (graphics.IsPrinting)
			{
				await base.DrawAsync(cancellationtoken, graphics);

				SegmentColors.Create(MarkEx.Mark as IMark, MarkEx.Track as Segments, false, ref _segmentColors);
				Printing.print_render_element(MarkEx.Mark, MarkEx.Track, _segmentColors, _scene, this, 0, _tile, graphics.ExportParameter);
			}
		}


		public TrackLayerVbo() : base()
		{
		}

	}
}

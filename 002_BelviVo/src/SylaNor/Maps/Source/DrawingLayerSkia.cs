using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;
using SylaNor.Maps.Scene;
using static System.Console;
using LanraVia;

namespace SylaNor.Maps.Source
{
	/// <summary>
	/// Map layer that renders a drawing's entities into one image per tile and reports which entity
	/// a click area hits.
	/// </summary>
	public class DrawingLayerSkia : VectorMapSource
	{

		bool _visible;

		public override LocationArea Boundingbox
		{
			get { return MarkEx.BoundingBox; }
		}

		public override bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public DrawingLayerSkia()
		{
		}

		public override void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
		{
			MarkEx = markEx;
			_mapControl = mapControl;
			_reportProgress = reportProgress;
			// A high draw order keeps drawings above lower-ordered layers.
			DrawOrder = 12000;
			// Hidden drawings start with the layer not visible.
			Visible = MarkEx.Hidden == false;
			TilePreparer = new TilePreparer();
			base.Init(markEx, mapControl, reportProgress);
		}
		public override void ApplyChange(IMarkEx markEx, WhatsChanging whats)
		{
			MarkEx = markEx;
			base.ApplyChange(markEx, whats);
		}
		/// <summary>
		/// Gets the first hit on the drawing entities within the given area.
		/// </summary>
		/// <param name="parameter">the area around the hit position, or another hit parameter that is tested against the whole drawing.</param>
		/// <param name="hits">This list receives the hit drawing entity or the drawing.</param>
		/// <returns>Task</returns>
		public override async Task HitTest(object parameter, List<IMarkEx> hits)
		{
			if (parameter is LocationArea)
			{
				LocationArea webtile = (LocationArea)parameter;
				// Areas outside the drawing's bounding box cannot hit any entity, so the
				// per-entity tests are skipped.
				if (webtile.IsIntersecting(Boundingbox) == false)
					return;
				DrawingEx dre = MarkEx as DrawingEx;
				foreach (DrawingEntity index in dre.DREs)
				{
					int lat;
					// A point hit is tested first with half the area width as radius, so grabbing
					// a vertex wins over the line through it.
					lat = index.Segment.HitPoint(webtile.Center, webtile.Width / 2d);
					if (lat >= 0)
					{
						DrawingEntityEx markEx = new DrawingEntityEx(index, dre);
						markEx.MouseHit = new MouseHit { PointIdx = lat, IdxLast = markEx.CountPoints() - 1 };
						hits.Add(markEx);
						return;
					}
					// Lines use a tighter tolerance of a fifth of the area width, and the search
					// stops at the first entity hit in list order.
					lat = index.Segment.HitLine(webtile.Center, webtile.Width / 5d, true);
					if (lat >= 0)
					{
						DrawingEntityEx markEx = new DrawingEntityEx(index, dre);
						markEx.MouseHit = new MouseHit { LineIdx = lat };
						hits.Add(markEx);
						return;
					}
				}
			}
			else if (MapSourceExtensions.IsHit(this, parameter))
			{
				hits.Add(MarkEx);
			}
		}

		public override bool Contains(IMarkEx markEx)
		{
			// An entity wrapper belongs to this layer when its parent is the same drawing this
			// layer shows.
			if (markEx is DrawingEntityEx)
				return DbExtensions.IsSame(MarkEx, (markEx as DrawingEntityEx).Parent);
			else
				return base.Contains(markEx);
		}

		protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
		{
			await base.DrawAsync(cancellationtoken, graphics);
			// Cancellation is checked after the base preparation so no image is rendered for an
			// abandoned tile.
			if (cancellationtoken.IsCancellationRequested)
				return;
			var imagetile = await UseVector(_tile, _tile.Level, graphics.Width, graphics.Height, cancellationtoken);
			_scene.AddImage(1, 0f, 0f, (float)imagetile.Image.GetHeight(), (float)imagetile.Image.Width, imagetile.Image, true);
		}
		/// <summary>
		/// Creates the image with all drawing entities for the area of the tile.
		/// </summary>
		/// <param name="webtile">area of the tile</param>
		/// <param name="level">level of the tile</param>
		/// <param name="width">number of horizontal pixels for the image</param>
		/// <param name="height">number of vertical pixels for the image</param>
		/// <param name="cancellationtoken">token of the calling render process</param>
		async Task<QmvImageTile> UseVector(LocationArea webtile, int level, int width, int height, CancellationToken cancellationtoken)
		{
			float offsetx;
			float offsety;
			GraphicsRendererImg32OpenCv graphics;
			// The tile's north-west and south-east corners give the image origin and extent in the
			// same projected units as the entity coordinates.
			CoordinateToPixel(new Coordinate(webtile.North, webtile.West), out offsetx, out offsety);
			float right;
			float bottom;
			CoordinateToPixel(new Coordinate(webtile.South, webtile.East), out right, out bottom);

			var skiarenderer = new SkiaRenderer((double)offsetx, (double)offsety, (double)(right - offsetx), (double)(bottom - offsety), width, height);
			var settings = new VecmapSettings();
			skiarenderer.Setup(_tile.Level, settings);

			foreach (DrawingEntity index in (MarkEx as DrawingEx).DREs)
			{
				LanraVia.Qmv.SingleStyle mainstyle;
				LanraVia.Qmv.SingleStyle auxstyle;
				index.GetStyles(out mainstyle, out auxstyle);
				float[] lats;
				float[] longs;
				ConvToXY(index.Segment, out lats, out longs);
				skiarenderer.AddDrawing(1, lats, longs, mainstyle, auxstyle, index.EntityType);
			}
			graphics = new GraphicsRendererImg32OpenCv(width, height, 8, true);
			graphics.NeedBackground = MapSourceExtensions.IsClipping(this);
			// The render ignores the caller's token, so once started it always runs to completion.
			await skiarenderer.RenderAsync(graphics, CancellationToken.None);
			QmvImageTile imagetile = new QmvImageTile();
			imagetile.Left = offsetx;
			imagetile.Top = offsety;
			imagetile.Right = right;
			imagetile.Bottom = bottom;
			imagetile.Image = graphics.Image;
			return imagetile;
		}
	}
}

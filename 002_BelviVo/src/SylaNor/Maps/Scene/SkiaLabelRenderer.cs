/*
 * Places and draws map text labels on a Skia canvas. A line-following label is put at the midpoint
 * of a polyline segment long enough for its measured text, and rotated to stay upright. Labels
 * with a positive draw order are then sorted by name. Unless the tree is disabled, each name is
 * kept once and unrotated labels that collide are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Geo.RTree;
using LanraVia.Qmv;
using BelviVo;
using SkiaSharp;
using static SkiaSharp.SKPaint;

namespace SylaNor.Maps.Scene
	{
	public class SkiaLabelRenderer
		{
		/// <summary>
		/// True turns off both the one-per-name filter and the overlap test.
		/// </summary>
		private bool _dontUseTree;

		public SkiaLabelRenderer(bool dont_use_tree)
			{
			_dontUseTree = dont_use_tree;
			}


		bool LabelOnPolylineCenter(SKPoint point1, SKPoint point2, float maxbreaklen, out double angle, out SKPoint centerpoint, out double draworder)
			{
			angle = 0;
			centerpoint = new SKPoint();
			var factor = 1f;
			draworder = Calculations.CalcDistDegreeQuick(point1.X, point1.Y, point2.X, point2.Y)*factor;
			if(draworder < maxbreaklen)
				{
				return false;
				}

			angle = Calculations.CalAngleCourse(point1.X, point1.Y, point2.X, point2.Y);
			// Keeps the angle within -90..90 so text is never upside down: 135 becomes -45 and
			// -120 becomes 60.
			if(angle < -90)
				angle = angle + 180;
			else if(angle > 90)
				angle = angle - 180;

			centerpoint = new SKPoint() { X = (point1.X + point2.X) / 2, Y = (point1.Y + point2.Y) / 2 };
			return true;
			}


		float LabelFontSize(SingleStyle style, float fontfactor)
			{
			return style.Size * fontfactor * QvxApp.Settings.Maps.RenderScaleFactor;
			}


		public void Render(SKCanvas canvas, SKRect canvasrect, List<SceneElementSK> textelements, float fontfactor)
			{
			foreach(var r in textelements)
				{
				
				// Width of the label text in the style's paint; a segment must be at least this
				// long to hold it.
				var fontsize = SkiaRenderer.GetPaint(r.Style, fontfactor, 1).MeasureText(r.Label);
				if(r.Style.IsPolylineText)
					{
					//eine Instanz SceneElement ist für den gesamten offset ...
					var points = r.Points[0];

					//...wir prüfen jetzt aber jeden einzelnen Polylinepunkt, um Platz zu finden
					for (int i = 0; i < points.Length-1; i++)
						{
						// Each segment pair writes its result in turn, so later pairs overwrite
						// earlier ones. Draw order is the segment length times 100000, truncated.
						if (LabelOnPolylineCenter(points[i], points[i+1], fontsize,out var angle, out var centerpoint, out var draworder))
							{
							r.Point1 = centerpoint;
							r.Angle = angle;
							r.Draworder = (int)(draworder*100000);
							}
						else
							r.Draworder = (int)(0);
						}
					}
				else if(r.Style.IsLabel)
					{
					var xcx = r.Point1;
					r.Point1 = xcx;
					}
				}

			// Within each name the longest segment comes first, so the one-per-name filter keeps
			// that one.
			var orderedlist = textelements.Where(e=>e.Draworder > 0).OrderBy(e => e.Label).ThenByDescending(e => e.Draworder).ToList();

			//remove unnecessary labels (double names)
			if(!_dontUseTree)
				{
				string lastlabel = "";
				int countlabel = 0;
				const int debugmaxnamescount = 1; //erstmal einfach nur immer eines! (sogar zu viel wegen Tree)
				foreach(var e in orderedlist)
					{
					if(lastlabel != e.Label)
						{
						lastlabel = e.Label;
						countlabel = 0;
						}
					countlabel++;
					if(countlabel > debugmaxnamescount)
						{
						e.Label = null;
						}

					}
				}

			//Dann jedes einzelne Element, welches bestehen bleibt, ins tree eintragen (incl. Suchen ob Kollisionen), oderr drawen, oderr löschen
			var tree = new RTreeOverlap();
			var finalone = orderedlist.Where(e=>e.Label != null).OrderBy(e => e.Label).ToList();
			foreach (var f in finalone)
				{
				if(f.Angle != 0)
					{
					// Rotated labels are drawn around their anchor and skip the overlap test; the
					// using block restores the canvas transform.
					using (new SKAutoCanvasRestore(canvas))
						{
						canvas.RotateDegrees((float)f.Angle, f.Point1.X, f.Point1.Y);
						SkiaRenderer.DrawLabel(canvas, f, fontfactor);
						continue;
						}
					}

				if(!_dontUseTree)
					{
					// The collision box is 20 units per character wide and 20 high, e.g. 80 by 20
					// for a four-letter name.
					if(tree.IsOverlapping(f.Point1.X, f.Point1.Y, (f.Label.Length)*20, 20, ""))
						continue;
					}

				SkiaRenderer.DrawLabel(canvas, f, fontfactor);
				}
			
			}

		}
	}

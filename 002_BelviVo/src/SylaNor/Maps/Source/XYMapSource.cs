/*
 * Renders a track as an elevation profile in a render scene, using each coordinate's latitude as
 * height and its longitude as horizontal position. Qxd stores the graph size, offset and fill
 * choice, builds per-segment colours, then calls RenderProfile. RenderProfile projects every point
 * through this object's CoordinateToPixel, so those fields must be set before it runs. It adds an
 * optional filled area, an outline, a label, and either one inner line or one line per coloured
 * segment, at levels offset from the given level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using SylaNor.Maps.World;
using SylaNor.Maps.Scene;
using Wj;

namespace SylaNor.Maps.Source;

public class XYMapSource : FbB, IDisposable
{
	private int _widthY;
	private int _heightGraph;
	private float _offsetX;
	private bool _fillElev;
	private ISegmentColors _segmentColors;

	public event EventHandler Disposed;

	public void Qxd(IMark mark, Segments segments, IRenderScene scene, int heightGraph, float offsetX, int widthTrackY, bool fillElev) {
		_heightGraph = heightGraph;
		_offsetX = offsetX;
		_widthY = widthTrackY;
		_fillElev = fillElev;
		// Refills _segmentColors by reference; when it is null, RenderProfile draws a single inner
		// line instead of coloured pieces.
		SegmentColors.Create(mark, segments, false, ref _segmentColors);
		RenderProfile(mark, segments, _segmentColors, scene, this, 2, null);
	}
	
	public void CoordinateToPixel(Coordinate c, out float x, out float y) {
		// Screen y grows downward, so latitude is subtracted from the graph height: with height
		// 200 and latitude 50, y is 150.
		y = (float)(_heightGraph - c.Latitude);
		// With offset 10, width 20 and longitude 5, x is 35.
		x = (float)(_offsetX + _widthY + c.Longitude);
	}

	public void Dispose() {
		// Copying the handler to a local first means a handler removed between the null check and
		// the call cannot cause a null invocation.
		EventHandler disposed = this.Disposed;
		if (disposed == null)
			return;
		disposed((object)this, (EventArgs)null);
	}

	public IRenderObject RenderObjectScreen {
		get => _renderObjectScreen;
		set {
			_renderObjectScreen = value;
		}
	}
	
	private IRenderObject _renderObjectScreen;

	public List<IRenderObject> RenderObjectsWorld {
		get => _renderObjectsWorld;
		set {
			_renderObjectsWorld = value;
		}
	}
	
	private List<IRenderObject> _renderObjectsWorld;

	public void z19I(out bool loading) {
		loading = false;
	}

	public virtual void UpdateRenderStatistic() {
	}

	public virtual void ResetRenderStatistic() {
	}

	private void RenderProfile(
		IMark mark,
		Segments segmentsFull,
		ISegmentColors segmentColors,
		IRenderScene scene,
		FbB map,
		int level,
		LocationArea clipArea) {
		
		Segments clip;
		
		// Clipping happens only when a clip area is given and there are more than 100 points; Qxd
		// passes null, so it always uses the full segments.
		if (clipArea != null && segmentsFull.CountPoints > 100) {
			clip = LanraVia.Geo.Clipping.ClipSegmentsAtTile(segmentsFull, clipArea.Scale(1.3, false)); // speed optimized
			if (clip.Count == 0)
				return;
		} else
			clip = segmentsFull;

		// Holds a first and last point index for each segment: segments of 3 and 4 points give
		// [0,2,3,6].
		int[] segmentIndices = new int[clip.Count * 2];
		List<float> floatList1 = new List<float>();
		List<float> floatList2 = new List<float>();
		int pointIndex = 0;
		int indexPos = -1;
		float x1;
		float y1;
		foreach (Segment segmentPoints in clip) {
			segmentIndices[++indexPos] = pointIndex;
			for (int index = 0; index < segmentPoints.Count; ++index) {
				map.CoordinateToPixel(segmentPoints[index].Coordinate, out x1, out y1);
				floatList1.Add(x1);
				floatList2.Add(y1);
			}
			segmentIndices[++indexPos] = pointIndex + segmentPoints.Count - 1;
			pointIndex += segmentPoints.Count;
		}

		float[] xs = floatList1.ToArray();
		float[] ys = floatList2.ToArray();

		// A single segment is drawn without index ranges.
		if (clip.Count == 1)
			segmentIndices = null;

		// Fill
		if (this._fillElev && floatList1.Count > 0)
		{
			// Closes the profile into a polygon down to the graph bottom: points (0,150),(10,140)
			// with height 200 gain (10,200),(0,200),(0,150).
			List<float> floatList4 = new List<float>(floatList1);
			List<float> floatList5 = new List<float>(floatList2);
			floatList4.Add(floatList1.Last());
			floatList4.Add(floatList1.First());
			floatList4.Add(floatList1.First());
			floatList5.Add((float)_heightGraph);
			floatList5.Add((float)_heightGraph);
			floatList5.Add(floatList2.First());

			SingleStyle polyStyle = new SingleStyle();
			polyStyle.Color = HelperX.Rgb2Color(213, 234, 182); // light green
			polyStyle.Flagstyle = 1;
			polyStyle.Draworder = 9;
			scene.AddElement(level, floatList4.ToArray(), floatList5.ToArray(), polyStyle, (string)null, (int[])null, true);
		}

		if (mark.RenderOuterColor())
		{
			SingleStyle singleStyle = mark.ToOutlineLineStyle(1f);
			scene.AddElement(level, xs, ys, singleStyle, (string)null, segmentIndices, false);
		}
		// The label is drawn one level above the coloured lines, only when flag 2 is clear in the
		// mark's style flags.
		if (HelperX.IsFlagNotSet((mark as IMarkStyle).Flagstyle, 2))
		{
			SingleStyle singleStyle2 = mark.ToLineLabelStyle(1f);
			scene.AddElement(level + 2, xs, ys, singleStyle2, mark.Name, segmentIndices, false);
		}
		
		if (segmentColors == null)
		{
			if (mark.RenderInnerColor())
			{
				SingleStyle innerLine = mark.ToInnerLineStyle(1f);
				scene.AddElement(level + 1, xs, ys, innerLine, (string)null, segmentIndices, false);
			}
			return;
		}

		// Walks xs/ys across the coloured segments, stepping back one point after each so
		// neighbours share an endpoint: segments of 3 and 2 points read indices 0–2, then 2–3.
		int index1 = 0;
		for (int index2 = 0; index2 < segmentColors.Segments.Count; ++index2)
		{
			Segment segment = segmentColors.Segments[index2];
			float[] floatArray1 = new float[segment.Count];
			float[] floatArray2 = new float[segment.Count];
			for (int index3 = 0; index3 < segment.Count; ++index3)
			{
				floatArray1[index3] = xs[index1];
				floatArray2[index3] = ys[index1];
				++index1;
			}
			--index1;
			SingleStyle segmentStyle = segmentColors.Styles[index2];
			if (segmentStyle != null)
				scene.AddElement(level + 1, floatArray1, floatArray2, segmentStyle, (string)null, (int[])null, false);
		}
		
	}
}

/*
 * Projects a multi-segment line mark to pixel coordinates and queues it on a render scene as up to
 * three stacked layers: an outline at bklevel, an inner line at bklevel+1 and a name label at
 * bklevel+2. All segments share one flat pair of x and y arrays, and an index array records where
 * each segment starts and ends. When per-segment colors are supplied, the plain inner line is
 * skipped and each colored segment is projected and drawn separately at bklevel+1.
 */
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene {
public class Printing {
	/// <summary>
	/// Draws one line mark. The untyped arguments are cast to List&lt;Segment&gt;, IRenderScene,
	/// FbB, IMark, ISegmentColors and MapExportParameter, so any other type throws
	/// InvalidCastException.
	/// </summary>
	internal static void print_render_element(object mark, object segments, object segmentColors, object rscene, object proj, int bklevel, object marksection, object exportParameter) {
		List<Segment> segmentList = (List<Segment>)segments;
		IRenderScene scene = (IRenderScene)rscene;
		Wj.FbB projection = (Wj.FbB)proj;
		IMark markItem = (IMark)mark;
		// Holds a start and an end index per segment into the flat arrays; for segments of 3 and 2
		// points it becomes {0, 2, 3, 4}.
		int[] indicesLines = new int[segmentList.Count * 2];
		List<float> xs = new List<float>();
		List<float> ys = new List<float>();
		int start = 0;
		int num = -1;
		foreach (Segment item in segmentList)
		{
			List<IMarkPoint> points = item;
			indicesLines[++num] = start;
			float xres;
			float item6;
			foreach (IMarkPoint current in points)
			{
				projection.CoordinateToPixel(current.Coordinate, out xres, out item6);
				xs.Add(xres);
				ys.Add(item6);
			}
			indicesLines[++num] = start + points.Count - 1;
			start += points.Count;
		}
		float[] xpoints = xs.ToArray();
		float[] ypoints = ys.ToArray();
		// Fewer than two projected points in total cannot form a line, so nothing is added, which
		// also covers an empty segment list.
		if (xpoints.Length <= 1)
		{
			return;
		}
		// A single segment needs no index table, so the scene receives null instead.
		if (segmentList.Count == 1)
		{
			indicesLines = null;
		}
		scene.SetExportFactors((MapExportParameter)exportParameter);
		if (StyleExtensions.RenderOuterColor(markItem))
		{
			SingleStyle outlineStyle = (SingleStyle)StyleExtensions.ToOutlineLineStyle(markItem, 1f);
			scene.AddElement(bklevel, xpoints, ypoints, outlineStyle, null, indicesLines, false);
		}
		if (segmentColors == null && StyleExtensions.RenderInnerColor(markItem))
		{
			SingleStyle fillStyle = (SingleStyle)StyleExtensions.ToInnerLineStyle(markItem, 1f);
			scene.AddElement(bklevel + 1, xpoints, ypoints, fillStyle, null, indicesLines, false);
		}
		if (HelperX.IsFlagNotSet((mark as IMarkStyle).Flagstyle, 2))
		{
			SingleStyle labelStyle = (SingleStyle)StyleExtensions.ToLabelStyleExtra(markItem, 150001, 1f);
			scene.AddElement(bklevel + 2, xpoints, ypoints, labelStyle, markItem.Name, indicesLines, false);
		}
		if (segmentColors == null)
		{
			return;
		}
		ISegmentColors colors = (ISegmentColors)segmentColors;
		List<Segment> colorSegments = colors.Segments;
		for (int x = 0; x < colorSegments.Count; x++)
		{
			List<IMarkPoint> segmentPoints = colorSegments[x];
			float[] segmentXs = new float[segmentPoints.Count];
			float[] segmentYs = new float[segmentPoints.Count];
			for (int k = 0; k < segmentPoints.Count; k++)
			{
				projection.CoordinateToPixel(segmentPoints[k].Coordinate, out segmentXs[k], out segmentYs[k]);
			}
			SingleStyle segmentStyle = colors.Styles[x];
			// Styles is read in parallel with Segments by position, and a segment whose style
			// entry is null is not drawn.
			if (segmentStyle != null)
			{
				scene.AddElement(bklevel + 1, segmentXs, segmentYs, segmentStyle, null, null, false);
			}
		}
	}
}
}

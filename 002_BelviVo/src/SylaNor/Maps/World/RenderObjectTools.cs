/*
 * Static helpers that apply one operation to every object in a list of IRenderObject, so a group
 * of render objects can be shown, hidden, prepared, notified, drawn or disposed together. Most
 * helpers return at once on a null or empty list, but AddIfNotExists and RemoveDisposableList do
 * not check for null. Helpers that take an object parameter cast it to IRenderObject, so any other
 * type raises InvalidCastException. Render picks objects by their RenderLast flag, so a caller
 * draws the two groups in separate calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using OpenTK;
using LanraVia.Db;
using SylaNor.Maps.OTK;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.World
{
	public class RenderObjectTools
	{
		/// <summary>
		/// Disposes each object, then empties the list so no disposed object stays reachable
		/// through it.
		/// </summary>
		public static void DisposeList(List<IRenderObject> list)
		{
			if (list == null || list.Count == 0)
				return;
			foreach (IRenderObject o in list)
				o.Dispose();
			list.Clear();
		}

		/// <summary>
		/// Contains uses the objects' equality, so the same object is not added twice.
		/// </summary>
		public static void AddIfNotExists(List<IRenderObject> list, object o)
		{
			if (list.Contains((IRenderObject)o))
				return;

			list.Add((IRenderObject)o);
		}

		/// <summary>
		/// The object is disposed only when it was in the list and was removed; an object not in
		/// the list is left undisposed.
		/// </summary>
		public static void RemoveDisposableList(List<IRenderObject> list, object o)
		{
			if (list.Remove((IRenderObject)o))
			{
				((IRenderObject)o).Dispose();
				o = null;
			}
		}

		public static void SetHidden(List<IRenderObject> list, bool newHidden)
		{
			if (list == null || list.Count == 0)
				return;

			foreach (IRenderObject renderer in list)
				renderer.Hidden = newHidden;
		}

		/// <summary>
		/// Reports the group's state from the first object only; a null or empty list counts as not
		/// hidden (false).
		/// </summary>
		public static bool GetHidden(List<IRenderObject> list)
		{
			if (list == null || list.Count == 0)
				return false;

			return list.FirstOrDefault().Hidden;
		}
		
		public static void SetMouseIsOver(List<IRenderObject> list, bool state)
		{
			if (list == null || list.Count == 0)
				return;

			foreach (IRenderObject renderer in list)
				renderer.IsMouseOver = state;
		}

		/// <summary>
		/// Each object's PrepareForView receives the sender, cast to IRenderObject, together with
		/// the transformer and the shift flag.
		/// </summary>
		public static void Initialize(List<IRenderObject> list, object sender, Wj.qwJ iCoordinateTransformer, bool shiftTransform = true)
		{
			if (list == null || list.Count == 0)
				return;

			foreach (IRenderObject renderer in list)
				renderer.PrepareForView((IRenderObject)sender, iCoordinateTransformer, shiftTransform);
		}

		public static void NotifyChange(List<IRenderObject> list, object sender, WhatsChanging whats)
		{
			if (list == null || list.Count == 0)
				return;

			foreach (IRenderObject renderer in list)
				renderer.ApplyChange(sender, whats);
		}

		/// <summary>
		/// Only MapmarksRendererWorld entries are touched; other render objects in the list are
		/// skipped.
		/// </summary>
		public static void UpdateMarkRenderers(List<IRenderObject> m_renderObjects)
		{
			if (m_renderObjects == null || m_renderObjects.Count == 0)
				return;

			foreach (MapmarksRendererWorld renderer in m_renderObjects.Where(r => r is MapmarksRendererWorld))
				renderer.dyF();
		}

		/// <summary>
		/// Always returns a new list, empty when the input is null or holds no mark renderers, so
		/// callers need no null check.
		/// </summary>
		public static List<IMarkEx> GetMarks(List<IRenderObject> m_renderObjects)
		{
			List<IMarkEx> m_markers = new List<IMarkEx>();
			if (m_renderObjects != null)
				foreach (MapmarksRendererWorld marksrdr in m_renderObjects.Where(r => r is MapmarksRendererWorld))
					m_markers.AddRange(marksrdr.cZY());

			return m_markers;
		}

		/// <summary>
		/// Draws only objects whose RenderLast equals renderlast, so calling with false and then
		/// true draws the RenderLast objects after the others.
		/// </summary>
		public static void Render(List<IRenderObject> list, List<Tuple<string, object>> shader_params, bool renderlast)
		{
			if (list == null || list.Count == 0)
						return;

						// An exception from any object ends the pass at that point and is
						// discarded, so the remaining objects are not drawn and the caller sees no
						// error.
						try
						{
							foreach (IRenderObject o in list.Where(r => r.RenderLast == renderlast))
								o.Render(shader_params);
						}
						catch (Exception)
						{ }
		}
	}
}

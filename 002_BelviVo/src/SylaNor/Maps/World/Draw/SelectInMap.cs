/*
 * Lets the user draw a rectangle on the map with two clicks and either hands the resulting area to
 * a callback or turns it into a point selection. The first mouse-up stores a corner and shows a
 * rubberband rectangle, mouse moves stretch its far corner, and the second mouse-up builds the
 * area. Without a callback it picks points from a selected, visible GPX track, or else from a
 * route, or else from visible waypoints, in that order.
 */
using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI.Maps;
using LanraVia.Maps;
using System.Threading.Tasks;
using System.Linq;
using Eto.Forms;
using OpenTK.Graphics;
using BelviVo.UI;

namespace SylaNor.Maps.World.Draw
{
	public class SelectInMap : IDrawInMap
	{
		LanraVia.Db.Selection _trackex;

		BelviVo.UI.StatusButton _button;

		/// <summary>
		/// First corner of the rectangle; null means no rectangle has been started yet.
		/// </summary>
		Coordinate _c1;
		Color4 _color = Color4.Black;

		Action<LocationArea> _afterselectAction;

		public string CursorName => LocationText.SelectIcon.cursor;

		public string UsePointCommandLabel => null;

		public bool CanUsePoint => false;
		public char KeyForActivation => 'S';
		bool _isActive;
		public bool IsActive
		{
			get => _isActive;
			set
			{
				if (value)
				{
					_isActive = true;
				}
				else
				{
					_isActive = false;
				}
				// Any change of active state drops a half-drawn rectangle, so the next mouse-up
				// starts a new one.
				_c1 = null;

				// The button is only supplied by the first constructor, so the callback-mode
				// instance has none.
				if (_button != null)
					_button.Status = _isActive ? StatusButton.eStatus.Active : StatusButton.eStatus.Normal;
			}
		}

		public SelectInMap(BelviVo.UI.StatusButton b)
		{
			_button = b;
		}

		/// <summary>
		/// Callback mode starts active at once; the callback gets the area, or null when the user
		/// presses Escape.
		/// </summary>
		public SelectInMap(Action<LocationArea> a)
		{
			_afterselectAction = a;
			IsActive = true;
		}

		public async Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> marks, Rubberband rubberband, Magnet _)
		{
			if (IsActive)
			{
				// Escape only cancels in callback mode; it then reports null and hides the
				// rubberband.
				if (mouse.Key(27)) // escape
				{
					if (_afterselectAction != null)
					{
						_afterselectAction(null);
						IsActive = false;
						rubberband.Hidden = true;
					}
				}
				else if (mouse.state == eMouseStatus.Move)
				{
					rubberband.ApplyChange(coo, WhatsChanging.End);
				}
				else if (mouse.state == eMouseStatus.Up)
				{
					// The first click draws a zero-size rectangle from coo to coo and returns true
					// so the click counts as handled.
					if (_c1 == null)
					{
						_c1 = coo;
						rubberband.SetVertex(_color, coo, coo, DrawingEntityType.Rectangle);
						return true;
					}

					// The two clicks are opposite corners of the area.
					var area = new LocationArea(new CoordinateList { _c1, coo });

					if (_afterselectAction != null)
					{
						_afterselectAction(area);
						IsActive = false;
					}
					else
					{
						// `found` sets the fallback order. Only the first matching track is tried,
						// then the first matching route, then the waypoints.
						bool found = false;

						// tracks
						var track = QvxApp.MapsManager.Active._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.gpxtracks)
							.Where(t => ProjectManagerControl.CountsAsSelected(t, null))
							.Where(t => t.BoundingBox.IsIntersecting(area))
							.Where(t => !t.Hidden)
							.FirstOrDefault();

						if (track != null)
						{
							var gpxpls = ((Segments)track.Track).GetPointsInArea(area).Select(w => new TrackpointEx(w as Trackpoint, track as TrackEx));
							found = gpxpls.Count() > 0;

							if (found)
							{
								var sel = new LanraVia.Db.Selection();
								sel.AddRange(gpxpls);
								// The message and the command update run through
								// Application.Instance.Invoke because this handler is async.
								Application.Instance.Invoke(() =>
								{
									Helper.Message(string.Format(AppResources.SelectedPointsFrom, sel.ToString(), track.Mark.Name), MessageBoxType.Information);
									QvxApp.CommandManager.UpdateCommands(sel, null, LanraVia.Db.SelectionCreator.WayPointmanager);
								});
							}
						}

						// select routewaypoints
						if (!found)
						{
							var route = QvxApp.MapsManager.Active._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.routewaypoints)
								.Where(r => ProjectManagerControl.CountsAsSelected(r, null))
								.Where(r => r.BoundingBox.IsIntersecting(area))
								.Where(r => !r.Hidden)
								.FirstOrDefault();

							if (route != null)
							{
								var rtwpls = (route as RouteEx).RWPs.Where(w => area.IsPointIn(w.Coordinate, 0d)).Select(w => new RouteWaypointEx(w, route as RouteEx));
								found = rtwpls.Count() > 0;

								if (found)
								{
									var sel = new LanraVia.Db.Selection();
									sel.AddRange(rtwpls);
									Application.Instance.Invoke(() =>
									{
										Helper.Message(string.Format(AppResources.SelectedPointsFrom, sel.ToString(), route.Mark.Name), MessageBoxType.Information);
										QvxApp.CommandManager.UpdateCommands(sel, null, LanraVia.Db.SelectionCreator.WayPointmanager);
									});
								}
							}
						}

						// area selection
						if (!found)
						{
							// Unlike tracks and routes, waypoints need only be visible and inside
							// the area; no selection check applies.
							var w2 = QvxApp.MapsManager.Active._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.waypoints)
								.Where(w => !w.Hidden && area.IsPointIn(w.Mark.Coordinate(), 0d));

							if (w2.Count() > 0)
							{
								var sel = new LanraVia.Db.Selection(w2);
								Application.Instance.Invoke(() =>
								{
									Helper.Message(string.Format(AppResources.SelectedPoints, sel.ToString()), MessageBoxType.Information);
									QvxApp.CommandManager.UpdateCommands(sel, null, LanraVia.Db.SelectionCreator.WayPointmanager);
								});
							}
						}
					}

					// After the second click the rectangle is reset; without a callback the tool
					// stays active for further selections.
					rubberband.Hidden = true;
					_c1 = null;
					return true;
				}
			}
			// Returning false means the event was not handled, for example while the tool is
			// inactive or on mouse-down.
			return false;
		}
	}
}

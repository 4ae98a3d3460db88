/*
 * Shows a compass or maneuver icon with a line of text on the dashboard, built from navigation
 * data passed to SetData. SetData picks a maneuver from the route status and asks GetCompassIcon
 * for a bitmap. GetCompassIcon remembers its last inputs and returns null when nothing changed, so
 * the current icon stays in place. RenderSymbol loads each style bitmap at IconSize. Setting
 * IconSize marks a change, so the next SetData call redraws even with the same inputs.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using BelviVo;
using SylaNor;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wj;
namespace SylaNor.Maps.Dashboard
{
	public class CompassPanel : DashTextPanel
	{
		private readonly DashElement _element;

		private readonly List<DashElementInfos> _availableInfos;

		private bool _iconSizeChanged;

		private int _scaledsize;

		private eManeuver _maneuver;

		private int _course;

		private int _mapviewrotation;

		/// <summary>
		/// Null when no target bearing is given; the cache check compares it with ==, so two nulls
		/// count as a match.
		/// </summary>
		private int? _shouldgo;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompassPanel()
		{
			_element = DashElement.Compass;
			_availableInfos = new List<DashElementInfos>
			{
				DashElementInfos.GpsCourse,
				DashElementInfos.InstructionIcon
			};
			SetText((string)SJ0.Q903(130850));
			_foreColor = H3X<byte>.bP5();
			_backColor = H3X<byte>.aPy();
			X = 0;
			Y = 0;
			Allign = PanelAllign.Top | PanelAllign.Right | PanelAllign.CenterTextHorizontally | PanelAllign.AllignTextBottom;
			ElementInfos = DashElementInfos.InstructionIcon | DashElementInfos.GpsCourse;
		}

		public override DashElement Element
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _element;
			}
		}

		public override List<DashElementInfos> AvailableInfos
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _availableInfos;
			}
		}

		public override int IconSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _scaledsize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The old size is kept so that a redraw is flagged only when the size really
				// changes; the panel stays square at the icon size.
				int scaledsize = _scaledsize;
				_scaledsize = value;
				_iconSizeChanged = scaledsize != _scaledsize;
				base.IconSize = _scaledsize;
				Width = _scaledsize;
				Height = _scaledsize;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ABj GetCompassIcon(eManeuver maneuver, int course, int mapViewRotation, int? shouldGo = null)
		{
			// Null means the inputs match the last call. Callers then skip SetIcon, and in the
			// no-status path of SetData they skip the text update too.
			if (!_iconSizeChanged && maneuver == _maneuver && course == _course && _mapviewrotation == mapViewRotation && shouldGo == _shouldgo)
			{
				return null;
			}
			_iconSizeChanged = false;
			_maneuver = maneuver;
			_course = course;
			_mapviewrotation = mapViewRotation;
			_shouldgo = shouldGo;
			Func<MarkStyle, double, ABj> func = RenderSymbol;
			MarkStyle markStyle = new MarkStyle(ManeuverSymbols.GetSymbol(maneuver));
			ABj bitmap = func(markStyle, 0.0);
			// The four route-recovery maneuvers are layered: a north-up background is passed the
			// map rotation, then the maneuver symbol goes on top. For example, shouldGo 90 with
			// rotation 30 passes 300 to C65.
			if (maneuver == eManeuver.LostRoute || maneuver == eManeuver.RouteCalculating || maneuver == eManeuver.RecalculateRoute || maneuver == eManeuver.BackToRoute)
			{
				ABj bitmap2 = func(new MarkStyle("DASHBOARD_COMPASS_NORTH_UP" + AppResources.ResourceLanguage), mapViewRotation);
				bitmap = (shouldGo.HasValue ? bitmap.C65(360 - shouldGo.Value + mapViewRotation) : bitmap.C65(360 - course + mapViewRotation));
				bitmap2.gso(bitmap);
				// The track-error layer is added only with a target bearing, outside
				// RouteCalculating, and when heading and target differ by more than 5 degrees.
				if (maneuver != eManeuver.RouteCalculating && shouldGo.HasValue && Calculations.CalcAngleBetween(shouldGo.Value, course) > 5)
				{
					ABj bitmap3 = func(new MarkStyle("DASHBOARD_COMPASS_TRACK_ERROR"), 360 - course + mapViewRotation);
					bitmap2.gso(bitmap3);
				}
				return bitmap2;
			}
			return bitmap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ABj RenderSymbol(MarkStyle markStyle, double angle)
		{
			ABj bitmap = new ABj(BitmapPixelExtensions.ReadBgraPixels(QvxApp.StyleFactory.GetBitmap(markStyle, -1f, ""))).S6Q(IconSize, IconSize, true);
			// An angle of exactly 0 skips the C65 call and returns the scaled bitmap as it is.
			if (angle == 0.0)
			{
				return bitmap;
			}
			bitmap = bitmap.C65(angle);
			return bitmap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override async Task SetData(params object[] parameter)
		{
			// Height is the width plus twice FontSize.
			Height = Width + 2 * FontSize;
			Coordinate coordinate = parameter[0] as Coordinate;
			NaviStatus status = parameter[1] as NaviStatus;
			// parameter[2] must be a boxed float. Unboxing it straight to int would throw, so it
			// is unboxed as float and then truncated.
			int mapViewRotation = (int)(float)parameter[2];
			// Without a status, only the GPS course is shown. RouteCalculating is passed with no
			// target bearing, so the north-up layering is used and the track-error layer never is.
			if (parameter[1] == null)
			{
				if (ElementInfos.HasFlag(DashElementInfos.GpsCourse))
				{
					ABj courseIcon = GetCompassIcon(eManeuver.RouteCalculating, (int)coordinate.Course, mapViewRotation);
					if (courseIcon != null)
					{
						SetIcon(courseIcon);
						SetText((string)SJ0.Q903(1692) + Units.ToStringCourse(coordinate.Course));
					}
				}
				return;
			}
			if (!ElementInfos.HasFlag(DashElementInfos.InstructionIcon))
			{
				return;
			}
			if (status.LostRoute)
			{
				// Angles below 20 degrees give LostRoute, 20 up to 80 give BackToRoute, and 80 or
				// more give RecalculateRoute. For example, 50 gives BackToRoute.
				double angle = Calculations.CalcAngleBetween(status.LostBackCourse, coordinate.Course);
				eManeuver maneuver;
				if (angle >= 20.0)
				{
					maneuver = angle < 80.0 ? eManeuver.BackToRoute : eManeuver.RecalculateRoute;
				}
				else
				{
					maneuver = eManeuver.LostRoute;
				}
				ABj lostIcon = GetCompassIcon(maneuver, (int)coordinate.Course, mapViewRotation, (int)status.LostBackCourse);
				if (lostIcon != null)
				{
					SetIcon(lostIcon);
				}
				SetText((string)SJ0.Q903(1692) + Units.ToStringDist(status.LostBackDist, false, false, false, false));
				return;
			}
			ABj instructionIcon = GetCompassIcon(status.Symbol, (int)coordinate.Course, mapViewRotation, (int)status.NextBearingDegree);
			if (instructionIcon != null)
			{
				SetIcon(instructionIcon);
			}
			SetText((string)SJ0.Q903(1692) + (status.OffroadNavi ? status.NextInfo2 : status.NextInfo3));
			// The background color switches whenever the next maneuver is less than 1000 away and
			// switches back otherwise.
			_backColor = status.NextDistMeter < 1000.0 ? H3X<byte>.QPI() : H3X<byte>.aPy();
		}
	}
}

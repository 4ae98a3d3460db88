/*
 * Builds the text of a dashboard panel that describes the map cursor position. SetData reads the
 * cursor coordinate from parameter[0], a second coordinate from parameter[4], an int from
 * parameter[2] that is passed to the online searches, and a mark point from parameter[3]. Local
 * infos are written to the text first and shown at once. The online lookups then run one after
 * another, and each successful lookup adds to the same text, calls SetText again and asks the
 * render loop to redraw. The ElementInfos flags choose which parts appear.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using BelviVo.UI.Maps;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using File = System.IO.File;

namespace SylaNor.Maps.Dashboard
{
	public class CursorInfoPanel : DashTextPanel
	{
		/// <summary>
		/// Fixed at Cursor in the constructor and returned by Element.
		/// </summary>
		readonly DashElement element;
		readonly List<DashElementInfos> availableInfos;

		public CursorInfoPanel()
		{
			element = DashElement.Cursor;
			// The infos SetData can show; the local ones are on at first, the online lookups off.
			availableInfos = new List<DashElementInfos> { DashElementInfos.Coordinates, DashElementInfos.Elevation, DashElementInfos.ElevationOnline,
				DashElementInfos.MagneticVariation, DashElementInfos.DistLocationCursor, DashElementInfos.TimeZoneOnline,
				DashElementInfos.AddresseOnline, DashElementInfos.RoadsurfaceOnline };
			ElementInfos = DashElementInfos.Coordinates | DashElementInfos.Elevation | DashElementInfos.DistLocationCursor;

			SetText("-");
			Allign = PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
			X = 0;
			Y = 45;
			Width = 250;
			Height = 40;
			FontSize = 11;
		}

		public  override DashElement Element => element;

		public override List<DashElementInfos> AvailableInfos => availableInfos;

		public override async Task SetData(params object[] parameter)
		{
			// If this marker value is among the parameters, the call only flags the texture for an
			// update and leaves the text as it is.
			if (parameter.Contains(Wj.SJ0.Q903(1296))) {
				_needTextureUpdate = true;
				return;
			}

			Coordinate cursor = parameter[0] as Coordinate;
			if (cursor == null)
				return;

			// Only ok coordinates in original-data units get details and online lookups. For any
			// other cursor, the coordinates are written even when their flag is off, so the panel
			// still shows something.
			bool showDetails = cursor.Unit == LanraVia.Geo.Units.eUnits.OriginalData && cursor.IsOk;
			string text = "";

			if (ElementInfos.HasFlag(DashElementInfos.Coordinates) || !showDetails) {
				LanraVia.HelperX.AddToString(ref text, Wj.SJ0.Q903(902), LanraVia.Geo.Coordinatesystems.ToStringCoo(cursor));
			}

			if (showDetails) {
				// The altitude is written here if either elevation flag is set. If that altitude
				// is 0, it may be replaced later by the online result.
				if (ElementInfos.HasFlag(DashElementInfos.Elevation) || ElementInfos.HasFlag(DashElementInfos.ElevationOnline)) {
					LanraVia.HelperX.AddToString(ref text, Wj.SJ0.Q903(902), LanraVia.Geo.Units.ToStringAlt(cursor.Altitude, false, false));
				}

				if (ElementInfos.HasFlag(DashElementInfos.MagneticVariation)) {
					double magVar = BelviVo.QvxApp.MagVarCalculator.SGMagVar(cursor.Latitude, cursor.Longitude);
					LanraVia.HelperX.AddToString(ref text, Wj.SJ0.Q903(902), Wj.SJ0.Q903(179530) + magVar.ToString(Wj.SJ0.Q903(30190)));
				}

				if (ElementInfos.HasFlag(DashElementInfos.DistLocationCursor)) {
					Coordinate location = parameter[4] as Coordinate;
					if (Coordinate.IsCoordinateOk(location)) {
						double distance = Calculations.CalcDistanceMeter(cursor, location);
						double course = Calculations.CalcCourse(cursor, location);
						string distCourse = Units.ToStringDistCourse(distance, course, true);
						string altDifference;
						// An altitude of 0 on either point counts as unknown, so no difference is
						// shown. For example, a location at 500 and a cursor at 0 give an empty
						// string, not 500.
						if (location.Altitude == 0d || cursor.Altitude == 0d) {
							altDifference = "";
						}
						else {
							altDifference = LanraVia.Geo.Units.ToStringAlt(location.Altitude - cursor.Altitude, false, false);
						}
						LanraVia.HelperX.AddToString(ref text, Wj.SJ0.Q903(1692), distCourse + Wj.SJ0.Q903(902) + altDifference);
					}
				}
			}

			// The local infos are shown before any await. Each later SetText call then passes the
			// whole text built so far.
			SetText(text);
			if (!showDetails)
				return;

			if (ElementInfos.HasFlag(DashElementInfos.TimeZoneOnline)) {
				if (await LanraVia.Portal.Geonames.GeoNamesTimezones.GetTimezone(cursor)) {
					LanraVia.HelperX.AddToString(ref text, Wj.SJ0.Q903(902), LanraVia.Geo.Units.ToStringTimeOffset(cursor));
					SetText(text);
					BelviVo.QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.Render);
				}
			}

			if (ElementInfos.HasFlag(DashElementInfos.AddresseOnline)) {
				Address address = await LanraVia.Portal.MultiSearch.SearchAddress(cursor, (int)parameter[2], null);
				if (address != null) {
					cursor.More.Address = address;
					LanraVia.HelperX.AddLine(ref text, LanraVia.Extensions.Ellipse(cursor.More.Address.Long, 50, false, true));
					SetText(text);
					BelviVo.QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.Render);
				}
			}

			if (ElementInfos.HasFlag(DashElementInfos.RoadsurfaceOnline)) {
				IMark highway = await LanraVia.Portal.MultiSearch.SearchHighway(cursor, (int)parameter[2]);
				if (highway != null) {
					// The road name is left out if the text already contains it, for example from
					// the address line, so only its info is added.
					string road = text.Contains(highway.Name) ? "" : highway.Name;
					LanraVia.HelperX.AddToString(ref road, Wj.SJ0.Q903(8200), highway.Info);
					LanraVia.HelperX.AddLine(ref text, road);
					SetText(text);
					BelviVo.QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.Render);
				}
			}

			// The online elevation is fetched only when the cursor altitude is still 0, which
			// counts as unknown.
			if (cursor.Altitude != 0d)
				return;

			if (ElementInfos.HasFlag(DashElementInfos.ElevationOnline)) {
				if (await LanraVia.Dems.DemTools.GetElevation(cursor)) {
					(parameter[3] as IMarkPoint).Alt = cursor.Altitude;
					string placeholder;
					// The three fixed strings are checked in this order. The first one found in
					// the text is replaced by the formatted altitude, and the third is used if
					// neither of the first two is present.
					if (text.Contains(Wj.SJ0.Q903(179550))) {
						placeholder = Wj.SJ0.Q903(179550);
					}
					else if (text.Contains(Wj.SJ0.Q903(179560))) {
						placeholder = Wj.SJ0.Q903(179560);
					}
					else {
						placeholder = Wj.SJ0.Q903(179572);
					}
					text = text.Replace(placeholder, Wj.SJ0.Q903(902) + LanraVia.Geo.Units.ToStringAlt(cursor.Altitude, false, false));
					SetText(text);
					BelviVo.QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.Render);
				}
			}
		}
	}
}

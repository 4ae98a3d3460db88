/*
 * Shows the current GPS readings and a GPS status line on a dashboard text panel. SetData looks
 * only at its first argument. A Coordinate rebuilds the readings text from the enabled
 * ElementInfos flags and sets the status from its fix. A string replaces only the status. Both
 * texts are kept in fields between calls, so each call shows the latest status joined with the
 * latest readings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Geo;

namespace SylaNor.Maps.Dashboard
{
    public class GpsCurrentPanel : DashTextPanel
    {
        readonly DashElement _element;
        readonly List<DashElementInfos> _elementInfos;
        /// <summary>
        /// Readings text from the last Coordinate. It is kept so that a status-only string update
        /// still shows the readings.
        /// </summary>
        string __textCurrent;

        /// <summary>
        /// Status text, set either from the coordinate's fix or from a string argument.
        /// </summary>
        string __textStatus;

        public GpsCurrentPanel()
        {
            _element = DashElement.NaviCurrent;
            // The readings SetData can show; speed, course and altitude are on at first.
            _elementInfos = new List<DashElementInfos> { DashElementInfos.GpsSpeed, DashElementInfos.GpsCourse, DashElementInfos.GpsAlt, DashElementInfos.GpsTime,
                DashElementInfos.GpsHorizontalAccuracy, DashElementInfos.GpsVerticalAccuracy, DashElementInfos.GpsSatellites, DashElementInfos.GpsOkFix };
            // ElementInfos is a flag set, so combining values with | turns on several readings at
            // once. SetData tests each reading separately with HasFlag.
            ElementInfos = DashElementInfos.GpsSpeed | DashElementInfos.GpsCourse | DashElementInfos.GpsAlt;

            SetText("-");
            Allign = PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            X = 0;
            Y = 0;
            Width = 250;
            Height = 40;
            FontSize = 11;
        }

        public override DashElement Element => _element;

        public override List<DashElementInfos> AvailableInfos => _elementInfos;

        public override async Task SetData(params object[] parameter)
        {
            // An argument that is neither a Coordinate nor a string leaves both fields unchanged,
            // and the panel is simply redrawn.
            if (parameter[0] is Coordinate coord)
            {
                // Reset before appending so that a reading whose flag has been turned off drops
                // out of the text.
                __textCurrent = string.Empty;

                if (ElementInfos.HasFlag(DashElementInfos.GpsSpeed)) HelperX.AddToString(ref __textCurrent, "#text.speed", Units.ToStringSpeed(coord.Speed, false, false));
                if (ElementInfos.HasFlag(DashElementInfos.GpsCourse)) HelperX.AddToString(ref __textCurrent, "#text.course", Units.ToStringCourse(coord.Course));
                if (ElementInfos.HasFlag(DashElementInfos.GpsAlt)) HelperX.AddToString(ref __textCurrent, "#text.alt", Units.ToStringAlt(coord.Altitude, false, false));
                if (ElementInfos.HasFlag(DashElementInfos.GpsTime))
                    HelperX.AddToString(ref __textCurrent, "#text.time", coord.Datetime.ToLocalTime().ToLongTimeString());
                if (ElementInfos.HasFlag(DashElementInfos.GpsHorizontalAccuracy))
                    HelperX.AddToString(ref __textCurrent, "#text.horizontalAccuarcy", "\u00B1" + Units.ToStringAlt(coord.More.HorizontalAccuracy, false, false));
                if (ElementInfos.HasFlag(DashElementInfos.GpsVerticalAccuracy))
                    HelperX.AddToString(ref __textCurrent, "#text.verticalAccuarcy", "\u00B1" + Units.ToStringAlt(coord.More.VerticalAccuracy, false, false));

                if (ElementInfos.HasFlag(DashElementInfos.GpsSatellites))
                    HelperX.AddToString(ref __textCurrent, "#text.satellites", "#text.satellitesInfo");

                // Fixes are compared by their integer value. A fix at or above GpsOkFix shows its
                // name only when the GpsOkFix flag is on. A weaker fix shows its name followed by
                // the gps text key and the GPS name.
                __textStatus = coord.More.Fix.ToString();
                if ((int)coord.More.Fix >= (int)LanraVia.Gps.Fix.GpsOkFix)
                {
                    if (!ElementInfos.HasFlag(DashElementInfos.GpsOkFix))
                        __textStatus = "";
                }
                else __textStatus = __textStatus + "#text.gps" + coord.More.GpsName;
            }
            else if (parameter[0] is string)
            {
                __textStatus = parameter[0] as string;
                // "#text.clear" empties the status instead of being displayed.
                if (__textStatus == "#text.clear")
                    __textStatus = string.Empty;
            }

            // Copied into a local so that appending the readings by ref does not change the stored
            // status.
            var text = __textStatus;
            HelperX.AddToString(ref text, "#text.current", __textCurrent);
            SetText(text);
        }
    }
}

/*
 * Dashboard text panel that describes the mouse position. Each SetData call takes the previous and
 * current coordinates, builds one string from the sections that ElementInfos enables, and hands it
 * to SetText. The string holds coordinates, elevation, and the distance, course and altitude
 * change since the previous position, with sections joined by Strings.T[902] through
 * HelperX.AddToString.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Geo;
using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wj;
using Strings = BelviVo.UI.Strings;

namespace SylaNor.Maps.Dashboard {
    public class MouseInfoPanel : DashTextPanel {
        private readonly DashElement _dashElement;
        private readonly List<DashElementInfos> _dashElementInfos;
        public MouseInfoPanel() {
            _dashElement = DashElement.Mouse;
            _dashElementInfos = new List<DashElementInfos>() { DashElementInfos.Coordinates, DashElementInfos.Elevation, DashElementInfos.DistMouseCursor };

            SetText("waiting for data...");
            _foreColor = H3X<byte>.bP5();
            _backColor = H3X<byte>.bPs();
            Allign = PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            // Of the three options in AvailableInfos, elevation starts switched off.
            ElementInfos = DashElementInfos.Coordinates | DashElementInfos.DistMouseCursor;
            X = 0;
            Y = 0;
            Width = 250;
            Height = 40;
            FontSize = 11;
        }

        public override DashElement Element => _dashElement;
        public override List<DashElementInfos> AvailableInfos => _dashElementInfos;

        public override async Task SetData(params object[] parameter) {
            // parameter[0] is the previous position and parameter[1] the current one; only the
            // current one is checked for null.
            var oldMouseCoo = parameter[0] as Coordinate;
            var mouseCoo = parameter[1] as Coordinate;

            if (mouseCoo == null) {
                return;
            }

            // When this is false, coordinates are shown whatever the flags say, and the elevation
            // and distance sections are skipped.
            bool ok = mouseCoo.Unit == Units.eUnits.typMeterDegree && mouseCoo.IsOk;

            string text = "";

            if ((ElementInfos & DashElementInfos.Coordinates) == DashElementInfos.Coordinates || !ok) {
                // The altitude is appended to the coordinates only when it is nonzero.
                HelperX.AddToString(ref text, Strings.T[902], Coordinatesystems.ToStringCoo(mouseCoo) + (mouseCoo.Altitude == 0 ? "" : Strings.T[902] + Units.ToStringAlt(mouseCoo.Altitude, false, false)));
            }

            if (ok) {
                if ((ElementInfos & DashElementInfos.Elevation) == DashElementInfos.Elevation) {
                    HelperX.AddToString(ref text, Strings.T[902], Units.ToStringAlt(mouseCoo.Altitude, false, false));
                }

                if ((ElementInfos & DashElementInfos.DistMouseCursor) == DashElementInfos.DistMouseCursor) {
                    double d = Calculations.CalcDistanceMeter(oldMouseCoo, mouseCoo);
                    double c = Calculations.CalcCourse(oldMouseCoo, mouseCoo);
                    string sMouseMove = Units.ToStringDistCourse(d, c, true);

                    string sAlt;
                    // An altitude of zero in either point drops the difference; for example, 120
                    // and 100 give a formatted difference of 20.
                    if (mouseCoo.Altitude == 0 || oldMouseCoo.Altitude == 0) {
                        sAlt = "";
                    } else {
                        sAlt = Units.ToStringAlt(mouseCoo.Altitude - oldMouseCoo.Altitude, false, false);
                    }
                    string sz = sAlt;
                    // The altitude part can be empty, leaving only the movement text and a
                    // separator.
                    HelperX.AddToString(ref text, Strings.T[1692], $"{sMouseMove}{Strings.T[902]}{sz}");
                }
            }

            SetText(text);
        }
    }
}

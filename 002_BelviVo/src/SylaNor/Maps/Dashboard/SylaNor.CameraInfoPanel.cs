/*
 * Shows the camera part of the map dashboard as one text block built from two cached parts. The
 * frame-rate part is set by message code 1. The camera-field part is rebuilt by message code 5.
 * Each part shows only the items whose flags are set in ElementInfos. Every SetData call, whatever
 * its code, joins the camera part, a separator and the frame-rate part, then passes the result to
 * SetText.
 */
using Eto.Drawing;
using LanraVia;
using LanraVia.Geo;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wj;

namespace SylaNor.Maps.Dashboard
{
    public class CameraInfoPanel : DashTextPanel
    {
        private readonly DashElement _element;
        private readonly List<DashElementInfos> _availableInfos;
        /// <summary>
        /// Frame-rate text from the last code 1 call, kept so that a later code 5 call does not
        /// erase it.
        /// </summary>
        private string text1;
        /// <summary>
        /// Camera-field text, cleared and rebuilt on each code 5 call.
        /// </summary>
        private string text4;

        public override DashElement Element => _element;

        public override List<DashElementInfos> AvailableInfos => _availableInfos;

        public CameraInfoPanel()
        {
            _element = DashElement.Camera;
            _availableInfos = new List<DashElementInfos>
             { DashElementInfos.Level, DashElementInfos.Fps, DashElementInfos.ViewAngles, DashElementInfos.CamZ };

            // All four infos start enabled, the same set listed in AvailableInfos.
            ElementInfos = DashElementInfos.ViewAngles | DashElementInfos.Level | DashElementInfos.Fps | DashElementInfos.CamZ;
            text1 = string.Empty;
            text4 = string.Empty;
            SetText(SJ0.Q903(130144));

            X = 0;
            Y = 45;
            Width = 250;
            Height = 90;
            FontSize = 11;
            Allign = PanelAllign.Right | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;

            _foreColor = H3X<byte>.bP5();
        }

        public override async Task SetData(params object[] parameter)
        {
            // parameter[0] chooses the message kind and must be a boxed int, or the unboxing cast
            // throws. Any other code changes neither part and only redraws.
            if ((int)parameter[0] == 1)
            {
                if (ElementInfos.HasFlag(DashElementInfos.Fps)) text1 = (string)parameter[1];
                else text1 = string.Empty;
            }
            else if ((int)parameter[0] == 5)
            {
                // Cleared first so fields from earlier calls do not pile up.
                text4 = string.Empty;

                if (ElementInfos.HasFlag(DashElementInfos.ViewAngles)) LanraVia.HelperX.AddToString(ref text4, SJ0.Q903(1692), SJ0.Q903(179410) + Units.ToStringCourse((float)parameter[1]));
                // CamZ comes from parameter[7], so a code 5 call needs at least eight arguments.
                // Nothing here reads parameter[6].
                if (ElementInfos.HasFlag(DashElementInfos.CamZ)) LanraVia.HelperX.AddToString(ref text4, SJ0.Q903(1692), SJ0.Q903(179426) + ((float)parameter[7]).ToString(SJ0.Q903(179440)));
                if (ElementInfos.HasFlag(DashElementInfos.Level))
                {
                    // parameter[4] is added through a format string only when it is nonzero. For
                    // example, level 3 with 0 shows only the level prefix and 3.
                    LanraVia.HelperX.AddToString(ref text4, SJ0.Q903(1692), SJ0.Q903(179448) + parameter[3].ToString() + ((int)parameter[4] != 0 ? string.Format(SJ0.Q903(6600), parameter[4]) : ""));
                    LanraVia.HelperX.AddToString(ref text4, SJ0.Q903(1692), SJ0.Q903(179466) + parameter[2].ToString());
                }
                // With the Fps flag set, parameter[5] also lands in the camera part, so a
                // frame-rate value can show in both parts.
                if (ElementInfos.HasFlag(DashElementInfos.Fps)) LanraVia.HelperX.AddToString(ref text4, SJ0.Q903(1692), parameter[5].ToString());
            }

            // Works on a copy so that joining text1 leaves the cached text4 unchanged.
            string text = text4;
            LanraVia.HelperX.AddToString(ref text, SJ0.Q903(1692), text1);
            SetText(text);
        }
    }
}

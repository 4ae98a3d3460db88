/*
 * Shows navigation instructions on a dashboard text panel. A string passed to SetData is shown as
 * it is. Otherwise exactly two arguments are expected, and the first is read as a NaviStatus. Its
 * texts are joined in a fixed order, each only if its ElementInfos flag is set: next infos,
 * direction, distance and arrival. The speech flag also decides whether the status is spoken and
 * changes its SayitNow and DontTalk fields.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Navi;
using BelviVo;

namespace SylaNor.Maps.Dashboard
{
    public class NaviInstructionsPanel : DashTextPanel
    {
        readonly DashElement _element;
        readonly List<DashElementInfos> _elementInfos;

        public NaviInstructionsPanel()
        {
            _element = DashElement.NaviInstructions;
            // The parts of an instruction SetData can give; all are on at first.
            _elementInfos = new List<DashElementInfos> { DashElementInfos.Info123, DashElementInfos.InstructionText, DashElementInfos.InstructionSpeech, DashElementInfos.DistTimeToDest };
            ElementInfos = DashElementInfos.Info123 | DashElementInfos.InstructionText | DashElementInfos.InstructionSpeech | DashElementInfos.DistTimeToDest;

            // Placeholder until the first SetData call.
            SetText("-");
            Allign = PanelAllign.Top | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            X = 0;
            Y = 0;
            Width = 300;
            Height = 45;
            FontSize = 11;
        }

        public override DashElement Element => _element;

        public override List<DashElementInfos> AvailableInfos => _elementInfos;

        public override async Task SetData(params object[] parameter)
        {
            // A string goes straight to the panel and replaces any instruction text.
            if (parameter[0] is string s)
            {
                SetText(s);
                return;
            }

            // For a non-string call, any argument count other than two leaves the current text
            // unchanged. Only the first argument is read.
            if (parameter.Length != 2) return;

            var text = "";

            // The as cast yields null when the first argument is not a NaviStatus.
            var status = parameter[0] as NaviStatus;

            if (ElementInfos.HasFlag(DashElementInfos.Info123))
            {
                HelperX.AddToString(ref text, "#text.nextInfo0", status.NextInfo3);
                HelperX.AddToString(ref text, "#text.nextInfo0", status.NextInfo2);
            }

            if (ElementInfos.HasFlag(DashElementInfos.InstructionText))
                HelperX.AddToString(ref text, "#text.nextDirection", status.NextDirectionText);

            if (ElementInfos.HasFlag(DashElementInfos.DistTimeToDest))
            {
                HelperX.AddToString(ref text, "#text.nextInfo0", status.DestDistanceText);
                HelperX.AddToString(ref text, "#text.dest", status.DestArrivalText);
            }

            // With speech on, the text is spoken only if the navigation settings allow it.
            // SayitNow is cleared after every such update, whether or not anything was spoken.
            // With speech off, DontTalk is set on the shared status object instead.
            if (ElementInfos.HasFlag(DashElementInfos.InstructionSpeech))
            {
                if (QvxApp.Settings.Navi.SpeechInstructions)
                    BelviVo.Native.Speech.WithText(status.Blabla, status.SayitNow);
                status.SayitNow = false;
            }
            else
                status.DontTalk = true;

            SetText(text);
        }
    }
}

/*
 * Shows a delayed tooltip beside the mouse on a map dashboard, listing what lies under the cursor.
 * SetData either stores the hit set and map control, or, on a mouse-status update, moves the
 * panel, hides it and restarts the show timer. When that timer fires on a thread-pool thread,
 * OnTimedEvent builds the text, makes the panel renderable and arms the hide timer. A call with an
 * ObjectsUnderMouse must come before any mouse-status call, because the mouse path uses the stored
 * map control right away.
 */
using System;
using System.CodeDom;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Maps;
using SylaNor.Maps.World;
using static LanraVia.HelperX;

namespace SylaNor.Maps.Dashboard
{
    public class ToolTipPanel : DashTextPanel
    {
        /// <summary>
        /// Both timers are one-shot: each Change passes a period of -1.
        /// </summary>
        private  Timer _timerShow, _timerHide;
        private int _showDelay, _hideDelay;
        private ObjectsUnderMouse _objectsUnderMouse;
        private IMapControlQvx1 _mapControlQvx1;
        private IMarkEx _markAtCursor;
        readonly DashElement _type = DashElement.Tooltip;



        public ToolTipPanel()
        {
            FontSize = 11;
            // The delays are in milliseconds.
            _showDelay = 300;
            _hideDelay = 5000;
            // Due time and period of -1 (Timeout.Infinite) create both timers stopped; they start
            // only through Change, so nothing fires before SetData is called.
            _timerShow = new Timer(o => OnTimedEvent(null), null, -1, -1);
            _timerHide = new Timer(ElementHide, null, -1, -1);
            _backColor = new Wj.H3X<byte>(177, 255, 243, 250);
            Allign = PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            // The panel stays hidden until OnTimedEvent has text to show.
            _dontRender = true;
        }

        public override DashElement Element => _type;


        /// <summary>
        /// Parameter[0] need to be an ObjectsUnderMouse or a CurrentMouseKeysStatus.
        /// With an ObjectsUnderMouse, Parameter[1] need to be an IMapControlQvx1.
        /// With a CurrentMouseKeysStatus, Parameter[1] may be an IMarkEx which the cursor has been moved to.
        /// Without parameters the tooltip is hidden.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override async Task SetData(params object[] parameter)
        {
            if (parameter == null || parameter.Length == 0)
            {
                ElementHide(null);
                return;
            }

            if (parameter[0] is ObjectsUnderMouse)
            {
                _objectsUnderMouse = (ObjectsUnderMouse) parameter[0];
                _mapControlQvx1 = (IMapControlQvx1) parameter[1];
            }
            else if (parameter[0] is CurrentMouseKeysStatus)
            {
                var c = (CurrentMouseKeysStatus) parameter[0];
                _dontRender = true;
                // For example, a cursor at (100, 200) places the panel at (120, 180).
                X = c.x + 20;
                Y = c.y - 20;
                // Calling Change again restarts the countdown, so the tooltip appears only after
                // the mouse rests for 300 ms.
                _timerShow.Change(_showDelay, -1);
                _mapControlQvx1.RequestRenderLoop(eRenderLoopFlags.Render);
                // With no second parameter, the previous _markAtCursor is kept.
                if (parameter.Length<2) return;
                if(parameter[1] is IMarkEx)
                    _markAtCursor =  (IMarkEx)parameter[1];
            }

        }


        private void OnTimedEvent(object o)
        {
            if (_objectsUnderMouse._found.Count() > 0)
            {
                var info = String.Join("\n", _objectsUnderMouse._found.Where(f=>!(f is Weather)).Select(Text));
                // If only Weather marks were found, info is empty and the tooltip stays hidden.
                if (!String.IsNullOrEmpty(info))
                {
                    SetText(info);
                    _dontRender = false;
                    _mapControlQvx1.RequestRenderLoop(eRenderLoopFlags.Render);
                    _timerHide.Change(_hideDelay, -1);    
                }
            }
            
        }

        private string Text(IMarkEx M)
        {
            if (M.Mark is null) return String.Empty;

            var dc = M as TrackpointEx;
            if (dc != null)
            {
                var seg = SegmentColors.GetTooltipValue(M);
                // The distance is measured against the mark most recently passed in with a mouse
                // status.
                string t1 = dc.PointDistInfo(_markAtCursor);
                var info = String.Empty;
                AddLine(ref info, seg);
                AddLine(ref info, t1);
                return info;
            }

            if ((M as RouteEx) != null && M.MouseHit != null && M.MouseHit.PointIdx.HasValue)
                return M.Mark.Name + Environment.NewLine + ((RouteEx)M).PointInfo(M.MouseHit.PointIdx.Value);

            return M.Mark.Name;
        }

        private void ElementHide(object o)
        {
            // This stops any pending hide, because the method runs both from SetData and from the
            // hide timer.
            _timerHide.Change(-1, -1);
            _dontRender = true;
            _mapControlQvx1.RequestRenderLoop(eRenderLoopFlags.Render);
        }
    }
}

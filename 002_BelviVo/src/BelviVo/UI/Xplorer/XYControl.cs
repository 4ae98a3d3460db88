/*
 * Shows a diagram tab that plots the selected tracks or routes, or the parent of selected track or
 * route points, as curves such as speed or altitude over distance, time or duration. LoadCurves
 * builds the Curve list from the details selection, and Render lays out a Diagram, draws every
 * visible curve plus axes, labels, grid and a cursor into a Skia scene, and shows the result as a
 * bitmap. Mouse and keyboard handlers change the shared zoom and offset state and then call Render
 * again. A cursor picked in the diagram can be pushed to the details list and the active map.
 * Cursor moves on the map flow back through MapCursor.OnCursorChanged.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;
using LanraVia.Xy;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LanraVia.Localization;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public class XYControl:LazyTabPage, IDetails
    {
        /// <summary>
        /// Owner that supplies the selection and receives list selections; may be null, which every
        /// use here guards with ?. or a type test.
        /// </summary>
        DetailsControl _details;
        Selection _selection;
        List<Curve> _curves;
        CurvePointInfo _cursor;

        Panel _panelGraph;
        ImageView _imgGraph;
        Diagram _diagram;
        /// <summary>
        /// _yStart0 asks for a Y axis that starts at zero; the two link flags gate pushing a
        /// clicked cursor to the details list and to the map.
        /// </summary>
        bool _yStart0 = true, _linkListPointCursor = true, _linkMapCursor = true;
        XAxisMode _xMode = XAxisMode.Std;
        YAxisMode _yMode;
        /// <summary>
        /// Set when the curve data carries its own XY settings with the menu turned off; then the
        /// options menu offers only curve visibility.
        /// </summary>
        bool _noOptions;

        /// <summary>
        /// Horizontal zoom factor, kept between 1 and _zoomMax by Zoom; the diagram is laid out
        /// _zoom times wider than the visible plot.
        /// </summary>
        float _zoom=1, _zoomMax=5;
        /// <summary>
        /// Horizontal scroll in widget pixels, always between -(_widthGraph * _zoom - _widthGraph)
        /// and 0 as enforced by SetOffset.
        /// </summary>
        float _offsetX;
        bool _scrolled;
        Eto.Drawing.PointF _p0;

        /// <summary>
        /// True when the selection holds track or route points; the diagram then shows their parent
        /// and the cursor follows the selected point.
        /// </summary>
        bool _pointsMode;
        /// <summary>
        /// UID of the parent last plotted in points mode; a matching UID lets LoadCurves skip
        /// rebuilding the curves.
        /// </summary>
        UID _pointsParentUid;
        /// <summary>
        /// Static, so curve visibility keyed by mark name survives reloads and is shared by every
        /// instance of this control.
        /// </summary>
        static Dictionary<string, bool> _prevVisible;

        /// <summary>
        /// Layout in pixels from Render: Y-axis strip width, X-axis strip height, and the plot area
        /// inside the panel.
        /// </summary>
        int _widthY;
        int _heightX;
        int _heightGraph;
        int _widthGraph;
        int _heightWindow; //nicht genutzt


        XYMapSource _graph;
        IRenderScene _scene;

        readonly SingleStyle axisbackground = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(235, 235, 235), Flagstyle = 1, Draworder = 9 };
        readonly SingleStyle gridlinestyle = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(205, 205, 205), Size=1, Dashes = new[] { 10, 10}, Flagstyle = 0, Draworder = 1 };
        readonly SingleStyle cursorstyle = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(178, 0, 255), Flagstyle = 0, Draworder = 4 };

        readonly SingleStyle labelfontcenter = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(0, 0, 0), Size=10, Flagstyle=5, Draworder=10 };
        readonly SingleStyle labelfontleft = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(0, 0, 0), Size=10, Flagstyle=5, Draworder=10, TextAlign=LanraVia.Qmv.TextAlign.Left };
        readonly SingleStyle labelfontright = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(0, 0, 0), Size = 10, Flagstyle = 5, Draworder = 10, TextAlign=LanraVia.Qmv.TextAlign.Right };
        readonly SingleStyle cursorfont = new SingleStyle { Color = LanraVia.HelperX.Rgb2Color(178, 0, 255), Size = 10, Draworder = 10, Flagstyle = 5, Color2 = LanraVia.HelperX.Rgb2Color(255, 255, 255), Size2 = 5 };

        /// <summary>
        /// Content is built later through CreateContentFunc when the tab is first shown; only the
        /// image view and the map cursor subscription exist up front.
        /// </summary>
        public XYControl(DetailsControl details):base()
        {
            _details = details;
            _selection = _details?._selection;

            _imgGraph = new Eto.Forms.ImageView();

            CreateContentFunc = new Func<Eto.Forms.Control>(CreateContent);

            MapCursor.OnCursorChanged += OnMapCursorChanged;

            Text = AppResources.Diagram;
        }

        /// <summary>
        /// Maps a map cursor position to a point index on the first marked track; -1 from HitLine
        /// means the position is not on the line, and nothing changes.
        /// </summary>
        void OnMapCursorChanged(Coordinate c, double s)
        {
            if (NoCurves)
                return;

            var i = ((Segments)_selection.MarkExFirstItem.Track).HitLine(c, s, true);

            if (i == -1)
                return;

            _cursor = _diagram.GetCurvePointInfoIndex(_curves[0], i);
            // The cursor X is kept in unzoomed units; DrawCursor multiplies by _zoom again, so it
            // stays right after later zoom changes.
            _cursor.UiX /= _zoom;

            // Render is marshalled onto the UI thread through Application.Invoke.
            Eto.Forms.Application.Instance.Invoke(() => Render());
        }

        /// <summary>
        /// Nothing can be drawn without curves or with a zero-size panel; a panel that is still
        /// null is not treated as empty here.
        /// </summary>
        bool NoCurves => _curves is null || _curves.Count <= 0 || (_panelGraph != null && (_panelGraph.Width <= 0 || _panelGraph.Height <= 0));

        /// <summary>
        /// Nothing is saved here; the tab is only flagged so the next TabSelected reloads the
        /// curves.
        /// </summary>
        public void SaveChanges(ref WhatsChanging w)
        {
            this.NeedRefresh = true;
        }

        internal override void TabSelected()
        {
            base.TabSelected();
            if (NeedRefresh)
                Refresh();
        }

        /// <summary>
        /// Curves are loaded and drawn before the base lazy-load step runs.
        /// </summary>
        internal override void LazyLoad()
        {
            LoadCurves();
            Render();

            base.LazyLoad();
        }

        List<Eto.Forms.Command> IDetails.ToolbarCommands => new List<Eto.Forms.Command>();

        Eto.Forms.Button CreateOptionsButton()
        {
            var optionsbutton = new Wj.IFu
            {
                Style = Wj.SJ0.Q903(133756),
                ToolTip = Wj.SJ0.Q903(148038),
                Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(148086), 0, 2),
                Size = EtoHelper.ButtomImageSize
            };

            optionsbutton.Click += (s, e) => ShowOptionsMenu(optionsbutton);

            return optionsbutton;
        }

        void ShowOptionsMenu(Eto.Forms.Control button)
        {
            var menu = new ContextMenuEx();

            // Per-curve visibility toggles appear only when there is more than one curve.
            if (_curves?.Count > 1)
            {
                foreach (var curve in _curves)
                {
                    var item = new CheckMenuItem { Text = curve.Mark.Name, Checked = curve.Visible };
                    item.Click += (s, e) => ToggleCurve(curve);
                    menu.Items.Add(item);
                }
            }

            if (!_noOptions)
            {
                if (_curves?.Count > 1)
                    menu.Items.Add(new SeparatorMenuItem());

                var xText = string.Format(AppResources.TextAxis, Wj.SJ0.Q903(141098)) + Wj.SJ0.Q903(902);
                var yText = string.Format(AppResources.TextAxis, Wj.SJ0.Q903(186102)) + Wj.SJ0.Q903(902);

                // Each item passes the current values for the other two settings, so a click
                // changes only one of them; SetAxisModes ignores a click that changes nothing.
                AddModeItem(menu, xText + AppResources.NaviDistance, _xMode == XAxisMode.Std, () => SetAxisModes(XAxisMode.Std, _yMode, _yStart0));
                AddModeItem(menu, xText + AppResources.ParameterTime, _xMode == XAxisMode.Time, () => SetAxisModes(XAxisMode.Time, _yMode, _yStart0));
                AddModeItem(menu, xText + AppResources.TextDuration2, _xMode == XAxisMode.Duration, () => SetAxisModes(XAxisMode.Duration, _yMode, _yStart0));

                menu.Items.Add(new SeparatorMenuItem());

                AddModeItem(menu, yText + AppResources.ParameterSpeed, _yMode == YAxisMode.Speed, () => SetAxisModes(_xMode, YAxisMode.Speed, _yStart0));
                AddModeItem(menu, yText + AppResources.ParameterAlt, _yMode == YAxisMode.Altitude, () => SetAxisModes(_xMode, YAxisMode.Altitude, _yStart0));
                AddModeItem(menu, yText + AppResources.CumAltsUp, _yMode == YAxisMode.CumAltsUp, () => SetAxisModes(_xMode, YAxisMode.CumAltsUp, _yStart0));
                AddModeItem(menu, yText + AppResources.CumAltsDown, _yMode == YAxisMode.CumAltsDown, () => SetAxisModes(_xMode, YAxisMode.CumAltsDown, _yStart0));

                // Heart rate and cadence are offered only for tracks.
                if (_selection.IsTracks)
                {
                    AddModeItem(menu, yText + AppResources.TextHeartbeats, _yMode == YAxisMode.Heartrate, () => SetAxisModes(_xMode, YAxisMode.Heartrate, _yStart0));
                    AddModeItem(menu, yText + AppResources.TextCadence, _yMode == YAxisMode.Cadence, () => SetAxisModes(_xMode, YAxisMode.Cadence, _yStart0));
                }

                menu.Items.Add(new SeparatorMenuItem());

                // Toggles the start-at-zero flag by passing its negation.
                AddModeItem(menu, string.Format(AppResources.TextAxis, Wj.SJ0.Q903(186102)) + Wj.SJ0.Q903(186108), _yStart0, () => SetAxisModes(_xMode, _yMode, !_yStart0));

                menu.Items.Add(new SeparatorMenuItem());

                var export = new ButtonMenuItem { Text = Wj.SJ0.Q903(141044) };
                // Export is disabled when there are no curves to show.
                export.Enabled = _curves != null && _curves.Count > 0;
                export.Click += (s, e) => Export();
                menu.Items.Add(export);
            }

            // An empty menu can occur when there is at most one curve and _noOptions is set;
            // nothing is shown then.
            if (menu.Items.Count <= 0)
                return;

            menu.ShowItems(button);
        }

        void AddModeItem(ContextMenuEx menu, string text, bool isChecked, Action onClick)
        {
            var item = new CheckMenuItem { Text = text, Checked = isChecked };
            item.Click += (s, e) => onClick();
            menu.Items.Add(item);
        }

        /// <summary>
        /// Visibility of all curves is written to the static _prevVisible map, so LoadCurves can
        /// reapply it after a reload; with duplicate mark names the last curve wins.
        /// </summary>
        void ToggleCurve(Curve curve)
        {
            curve.Visible = !curve.Visible;

            _prevVisible = new Dictionary<string, bool>();

            foreach (var c in _curves)
                _prevVisible[c.Mark.Name] = c.Visible;

            Render();
        }


        /// <summary>
        /// Saves the image currently shown, as TIFF; the default file name includes the first
        /// curve's mark name, and a cancelled dialog returns empty and exits.
        /// </summary>
        void Export()
        {
            string fn = SaveFileDialogEx.SaveFileExportDialog(FileDialogPurpose.SaveScreenshot, Wj.SJ0.Q903(148108), Wj.SJ0.Q903(148172) + _curves[0].Mark.Name, this);

            if (string.IsNullOrEmpty(fn))
                return;

            (_imgGraph.Image as Eto.Drawing.Bitmap).Save(fn, Eto.Drawing.ImageFormat.Tiff);
        }

        /// <summary>
        /// Left and Right scroll by a tenth of the image width. Left raises the offset toward 0 to
        /// reveal earlier parts. D0 or Escape reset the zoom, and + and - zoom around the plot
        /// middle.
        /// </summary>
        void OnKeyDown(object s, KeyEventArgs e)
        {
            if (e.Key == Eto.Forms.Keys.Left)
            {
                ScrollBy(_imgGraph.Width/10);
                e.Handled = true;
                return; 
            }

            if (e.Key == Eto.Forms.Keys.Right)
            {
                ScrollBy(-_imgGraph.Width/10);
                e.Handled = true;
                return;
            }

            if (e.Key == Eto.Forms.Keys.D0 || e.Key == Eto.Forms.Keys.Escape)
            {
                // A factor of 0 is clamped up to 1 inside Zoom, so this always returns to 1x; with
                // centerx 0, Zoom uses the middle of the plot.
                Zoom(0, 0);
                e.Handled = true;
                return;
            }

            if (e.KeyChar == '+')
            {
                Zoom(1.1f, 0);
                e.Handled = true;
                return;
            }

            if (e.KeyChar == '-') 
            {
                // 0.9090909 is about 1/1.1, so pressing + then - returns close to the previous
                // zoom.
                Zoom(0.9090909f, 0);
                e.Handled = true;
                return;
            }
        }

        void OnMouseDown(object s, MouseEventArgs e)
        {
            // Clearing the flag on every press lets OnMouseUp tell a drag apart from a plain
            // click.
            _scrolled = false;

            if (e.Buttons != Eto.Forms.MouseButtons.Primary)
                return;

            _p0 = e.Location;
        }

        /// <summary>
        /// _p0 moves to the current point on every move, so each event scrolls only by the movement
        /// since the last one.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Buttons == Eto.Forms.MouseButtons.Primary)
            {
                var p = e.Location;

                var dx = p.X - _p0.X;

                if (dx != 0)
                {
                    _p0 = e.Location;
                    ScrollBy(dx);
                    // Marks the gesture as a drag so OnMouseUp does not also place the cursor.
                    _scrolled = true;
                }

            }
        }


        void OnMouseUp(object s, MouseEventArgs e)
        {
            if (_scrolled)
            {
                _scrolled = false;
                return; 
            }

            if (NoCurves)
                return;

            // The click X is turned into a position on the zoomed curve by removing the Y-axis
            // strip and the (negative) scroll offset, e.g. click at 160 with offset -40 gives
            // 160-60+40 = 140.
            _cursor = _diagram.GetCurvePointInfo(_curves, e.Location.X - _widthY - _offsetX, e.Location.Y);
            _cursor.UiX /= _zoom;

            if (_linkListPointCursor)
                _details?.SelectListItem(_cursor.Pos1);

            if (_linkMapCursor)
                SyncMapCursor(false);

            Render();
        }

        /// <summary>
        /// The preceding mouse up has already set the cursor; the double click also centres the map
        /// on it when the cursor lies outside the visible map area.
        /// </summary>
        void OnMouseDoubleClick(object s, MouseEventArgs e)
        {
            SyncMapCursor(true);
            SelectPointAt(e.Location);
        }


        /// <summary>
        /// Acts only in points mode, where it selects the list item for the point under p.
        /// </summary>
        void SelectPointAt(Eto.Drawing.PointF p)
        {
            if (_pointsMode)
            {
                _cursor = _diagram.GetCurvePointInfo(_curves,
                    p.X - _widthY - _offsetX, p.Y);

                _cursor.UiX /= _zoom;

                if (_details is DetailsControl d)
                    d.SelectListItem(_cursor.Pos1);

                return; 
            }
        }

        /// <summary>
        /// Pushes the diagram cursor to the active map, if any; without an active map nothing
        /// happens.
        /// </summary>
        void SyncMapCursor(bool center)
        {
            var map = QvxApp.MapsManager.Active?._mapControlQvm3;

            if (QvxApp.MapsManager.Active is null)
                return;

            // The handler is detached while the map cursor is set, so if the map raises the change
            // event, this control does not recompute its own cursor from it.
            MapCursor.OnCursorChanged -= OnMapCursorChanged;

            map.CursorLocation = _cursor.Coordinate;

            if (center && !map.CurrentVisibleMapDetail.IsPointIn(_cursor.Coordinate, 0d))
                map.Center = _cursor.Coordinate;

            MapCursor.OnCursorChanged += OnMapCursorChanged;
        }

        void OnMouseWheel(object s, MouseEventArgs e)
        {
            var p = e.Location;
            // The zoom centre is measured from the left edge of the plot; a value of exactly 0
            // makes Zoom use the plot middle instead.
            float t = p.X - _widthY;

            var sz = e.Delta;

            if (sz.Height > 0)
                Zoom(1.1f, t);
            else if (sz.Height < 0)
                Zoom(0.9090909f,t); 
        }

        /// <summary>
        /// Keeps the content point under centerx fixed on screen. Example: zoom 1, offset 0, centre
        /// 200, factor 1.1 gives tm 1.1 and a new offset of -((200+0)*1.1-200) = -20, so the point
        /// that was at 200 (now at 220) is shifted back to 200.
        /// </summary>
        void Zoom(float factor, float centerx = 0)
        {
            if (centerx == 0)
                centerx = _widthGraph / 2;

            var tm = _zoom * factor; //neuer Zoomfaktor

            // The new factor is clamped to [1, _zoomMax]; when clamping leaves it unchanged,
            // nothing is redrawn.
            if (tm < 1)
                tm = 1;

            if(tm > _zoomMax)
                tm = _zoomMax;

            if (tm == _zoom)
                return;

            float cx = centerx;
            float dxk = -_offsetX; //Offset in Widget-Pizel

            var x = _zoom;

            float dxn = -((cx + dxk) * (tm / x) - cx);

            _zoom = tm;

            SetOffset(dxn);

            Render(); 
        }

        /// <summary>
        /// Redraws only if the clamped offset actually changed, so dragging past either end causes
        /// no render.
        /// </summary>
        void ScrollBy(float dx)
        {
            var sz = dx;

            if (sz == 0)
                return;

            var offset = _offsetX + sz;

            if (SetOffset(offset))
                Render(); 
        }

        /// <summary>
        /// Returns whether the offset changed. Example: width 400 at zoom 2 gives min -(800-400) =
        /// -400, so offsets stay in [-400, 0].
        /// </summary>
        bool SetOffset(float o)
        {
            if (o > 0)
            {
                o = 0;
            }
            else
            {
                var min = -(_widthGraph * _zoom - _widthGraph);

                if (o < min)
                    o = min;
            }

            if (o == _offsetX)
                return false;

            _offsetX = o;
            return true;
        }

        void ResetZoom()
        {
            _offsetX = 0;
            _zoom = 1;
        }

        /// <summary>
        /// Before the content has been built this does nothing, and NeedRefresh stays set.
        /// </summary>
        public void Refresh()
        {
            if(NeedLazyLoad)
                return; 

            NeedRefresh = false;

            LoadCurves();

            Render();
        }

        void SetAxisModes(XAxisMode x, YAxisMode y, bool ystart0)
        {
            if (x == _xMode && y == _yMode && ystart0 == _yStart0)
                return;


            _xMode = x;
            _yMode = y;
            _yStart0 = ystart0;

            // Clearing the remembered parent stops LoadCurves in points mode from returning early,
            // so the curves are rebuilt with the new modes.
            _pointsParentUid = null;

            LoadCurves();

            Render();
        }

        /// <summary>
        /// Rebuilds _curves from the current selection; any exception is reported through
        /// Helper.ShowErrorMessage and leaves whatever state was reached.
        /// </summary>
        void LoadCurves()
        {
            try
            {
                _selection = _details?._selection;

                _graph = new XYMapSource();
                _noOptions = false;

                Selection sel;

                if (_selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint || _selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.RoutePoint)
                {
                    _pointsMode = true;
                    sel = _selection.Parent;

                    var uid = sel.UidFirstItem;

                    // Same parent as last time: only the cursor moves to the selected point's
                    // position on the first curve, and the existing curves are kept.
                    if (_linkListPointCursor && _diagram != null && uid.IsEqual(_pointsParentUid))
                    {
                        _cursor = _diagram.GetCurvePointInfoIndex(_curves[0], (_selection.MarkFirstItem as IMarkPoint).Pos);
                        _cursor.UiX /= _zoom;
                    }

                    if (uid.IsEqual(_pointsParentUid))
                        return;

                    _pointsParentUid = uid;
                }
                else
                {
                    // Outside points mode every load resets zoom and scroll.
                    ResetZoom();
                    _pointsMode = false;
                    _pointsParentUid = null;
                    sel = _selection;
                }

                // Visibility is recorded before the list is replaced so it can be reapplied to the
                // new curves below.
                if (_curves != null)
                {
                    _prevVisible = new Dictionary<string, bool>();

                    foreach (var c in _curves)
                        _prevVisible[c.Mark.Name] = c.Visible;
                }

                _curves = new List<Curve>();

                foreach (var m in sel)
                    StyleExtensions.SetDefaultStyle(m.Mark as IMarkStyle, false);

                var p = sel.MarkExFirstItem as IMarkWithPointsEx;
                var more = p?.MoreData as MoreData;

                // Curve data stored with the mark overrides the axis modes chosen in the menu and
                // decides whether the menu is shown.
                if (more?.XYData != null)
                {
                    var settings = more.XYSettings;

                    _yMode = settings.YAxisMode;
                    _xMode = settings.XAxisMode;
                    _yStart0 = settings.Y0;

                    _noOptions = !settings.Showmenu;

                    _curves.AddRange(Curve.CreateCurves(p));
                }
                else if (sel.IsTracks || sel.IsRoutes)
                {
                    _curves = LanraVia.Xy.Curve.CreateCurves(sel, _xMode, _yMode, _yStart0);
                }

                foreach (var a in _curves)
                {
                    // Restored visibility is applied only when there are several curves, so a
                    // single curve is always shown.
                    if (_curves.Count > 1 && _prevVisible != null && _prevVisible.TryGetValue(a.Mark.Name, out bool visible))
                        a.Visible = visible;
                }

                // On a first load in points mode the cursor is placed on the selected point, as
                // long as a diagram already exists from an earlier render.
                if (_pointsMode && _linkListPointCursor && _diagram != null && _curves.Count > 0)
                {
                    _cursor = _diagram.GetCurvePointInfoIndex(_curves[0], (_selection.MarkFirstItem as IMarkPoint).Pos);
                    _cursor.UiX /= _zoom;
                }
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, true, null);
            }
        }

        /// <summary>
        /// Marks the cursor invalid so DrawCursor asks the diagram to recompute its position for
        /// the new size.
        /// </summary>
        void OnSizeChanged(object s, EventArgs e)
        {
            _cursor.Ok = false;
            Render();
        }

        void Render()
        {
            if(NeedLazyLoad)
                return; 

            if (NoCurves)
                return;

            _widthY = 60; //von Diagram-Klasse
            _heightX = 40;

            _heightGraph = _panelGraph.Height - _heightX;
            _widthGraph = _panelGraph.Width - _widthY;

            // The plot height is capped at its width.
            if (_heightGraph > _widthGraph)
                _heightGraph = _widthGraph;

            // A new Diagram and scene are built on every render; the diagram width includes the
            // zoom, so scrolling reveals only part of it.
            _diagram = new Diagram(_widthY, _widthGraph * _zoom, _heightGraph, _heightX);

            _scene = new SkiaRenderer { DontUseTree = true };
            _scene.SetBackColor(LanraVia.HelperX.Argb2Color(255, 255, 255, 255));


            bool a = false;

            // Every visible curve is drawn, but cursor, axis background, labels and grid come only
            // from the first curve in the list, visible or not, guarded by the flag a.
            foreach (var d in _curves)
            {
                var e = _diagram.GetCurveSegments(d);
                var f = d.ModeY == YAxisMode.Altitude;

                if (d.Visible)
                    _graph.Qxd(d.Mark, e, _scene, _heightGraph, _offsetX, _widthY, f);

                if (a)
                    continue;

                a = true;

                DrawCursor();

                DrawAxisBackground();

                var labelsX = _diagram.GetLabelsX(d, 1d, true);

                int g = 0;

                foreach (var label in labelsX)
                {
                    // X labels sit 15 px below the plot; description labels go 17 px lower and
                    // start at the left edge of the plot.
                    float q = 15 + _heightGraph;
                    float r = (float)label.UIPos + _widthY + _offsetX;

                    if (label.IsDescription)
                    {
                        q += 17;
                        r = _widthY;
                    }

                    // Labels scrolled into the Y-axis strip are skipped.
                    if (r < _widthY)
                        continue;

                    g++;

                    // g counts only labels that were actually placed, so the first two placed
                    // labels are left-aligned and the rest centred.
                    var style = g <= 2 ? labelfontleft : labelfontcenter;

                    _scene.AddPoint(labelfontcenter.Draworder, r, q, style, label.Label);
                }

                var labelsY = _diagram.GetLabelsY(d, 1d, true);

                foreach (var label in labelsY)
                {
                    // Screen Y grows downward, so a label's position is subtracted from the plot
                    // height; +3 moves the text down a little.
                    float u = _heightGraph - (float)label.UIPos + 3f;

                    if (label.IsDescription)
                    {
                        u -= 15f;

                        _scene.AddPoint(labelfontcenter.Draworder, 2f, u, labelfontleft, label.Label);
                        continue;
                    }

                    // The last Y label is moved down 10 px.
                    if (label == labelsY.Last())
                        u += 10f;

                    // Labels whose Y is not greater than the font size (too close to the top) are
                    // dropped.
                    if (u > labelfontcenter.Size)
                        _scene.AddPoint(labelfontcenter.Draworder, _widthY - 5, u, labelfontright, label.Label);
                }

                {
                    // Arrays are sized for two points per label including descriptions; cu holds
                    // the start index of each line's point pair so all grid lines go in as one
                    // element.
                    int i = labelsX.Count + labelsY.Count;

                    var x = new float[i * 2];
                    var y = new float[i * 2];
                    var cu = new int[i];

                    int dl = 0;
                    int s = 0;

                    foreach (var label in labelsX)
                    {
                        if (label.IsDescription)
                            continue;

                        float lx = (float)label.UIPos + _widthY + _offsetX;

                        x[dl] = lx;
                        y[dl] = 0;
                        x[dl + 1] = lx;
                        y[dl + 1] = _heightGraph;

                        cu[s] = dl;
                        s++;
                        dl += 2;
                    }

                    foreach (var label in labelsY)
                    {
                        if (label.IsDescription)
                            continue;

                        float ly = _heightGraph - (float)label.UIPos;

                        x[dl] = _widthY;
                        y[dl] = ly;
                        x[dl + 1] = _widthY + _widthGraph;
                        y[dl + 1] = ly;

                        cu[s] = dl;
                        s++;
                        dl += 2;
                    }

                    _scene.AddElement(gridlinestyle.Draworder, x, y, gridlinestyle, null, cu, true);
                }
            }

            // The scene is drawn into a renderer the size of the whole panel, and the result is
            // shown in the image view as an Eto image.
            IGraphicsRendererImg32 img = new GraphicsRendererImg32OpenCv(_panelGraph.Width, _panelGraph.Height, 0, true);

            _scene.RenderAsync(img, default(CancellationToken));

            _imgGraph.Image = (Eto.Drawing.Image)Wj.BitmapPixelExtensions.BgraPixelsToBitmap(((Wj.ABj)img.Image).l6a());
        }

        /// <summary>
        /// Fills the Y-axis strip beside the plot, and a full-width band from the bottom of the
        /// plot downward under the X labels.
        /// </summary>
        void DrawAxisBackground()
        {
            {
                var b1 = new float[] { 0, _widthY, _widthY, 0, 0 };
                var h1 = new float[] { 0, 0, _heightGraph, _heightGraph, 0 };
                _scene.AddElement(axisbackground.Draworder, b1, h1, axisbackground, null, null, true);
            }

            {
                var b1 = new float[] { 0, _widthGraph + _widthY, _widthGraph + _widthY, 0, 0 };
                var h1 = new float[] { 0, 0, _panelGraph.Height, _panelGraph.Height, 0 };
                // Moves the lower band down by the plot height so it starts at the bottom edge of
                // the plot.
                DiagramExtensions.Offset(h1, _heightGraph);
                _scene.AddElement(axisbackground.Draworder, b1, h1, axisbackground, null, null, true);
            }
        }

        /// <summary>
        /// A cursor that is not Ok is recomputed from the first curve; if it is still not Ok, no
        /// cursor is drawn.
        /// </summary>
        void DrawCursor()
        {
            if (!_cursor.Ok)
                _diagram.UpdateCursor(_curves[0], ref _cursor);

            if (!_cursor.Ok)
                return;

            {
                // The stored unzoomed X is scaled by the current zoom and then moved by scroll
                // offset and axis width, matching how X labels are placed.
                var a = new float[] { (float)_cursor.UiX * _zoom, (float)_cursor.UiX * _zoom };
                var b = new float[] { 0, _heightGraph };

                DiagramExtensions.Offset(a, _offsetX + _widthY);

                var cc = _heightGraph / 2;

                _scene.AddElement(cursorstyle.Draworder, a, b, cursorstyle, null, null, true);
                // The cursor text is placed halfway up the plot on the vertical line.
                _scene.AddPoint(cursorfont.Draworder, a[0], cc, cursorfont, _cursor.ToString());
            }

            {
                var a = new float[] { _widthY, _widthGraph + _widthY };
                // The horizontal line marks the cursor value across the full plot width.
                var b = new float[] { _heightGraph - (float)_cursor.UiY, _heightGraph - (float)_cursor.UiY };

                _scene.AddElement(cursorstyle.Draworder, a, b, cursorstyle, null, null, true);
            }
        }

        /// <summary>
        /// Called once through CreateContentFunc; mouse events go to the image view, keys to the
        /// tab page, and layout size changes trigger a rerender.
        /// </summary>
        Eto.Forms.Control CreateContent()
        {
            var layout = new TableLayout
            {
                Padding = 0,
                Spacing = new Eto.Drawing.Size(3, 3)
            };

            var mp = _imgGraph;
            mp.MouseWheel += new EventHandler<MouseEventArgs>(OnMouseWheel);
            mp.MouseDown += new EventHandler<MouseEventArgs>(OnMouseDown);
            mp.MouseMove += new EventHandler<MouseEventArgs>(OnMouseMove);
            mp.MouseUp += new EventHandler<MouseEventArgs>(OnMouseUp);
            mp.MouseDoubleClick += new EventHandler<MouseEventArgs>(OnMouseDoubleClick);
            base.KeyDown += new EventHandler<KeyEventArgs>(OnKeyDown);


            _panelGraph = new Panel { BackgroundColor = Eto.Drawing.Colors.Wheat, Content = _imgGraph };
            layout.Rows.Add(StandardLayouts.HorizontalTight(CreateOptionsButton()));
            layout.Rows.Add(new TableRow(new TableCell(_panelGraph, true)));
            layout.SizeChanged += new EventHandler<EventArgs>(OnSizeChanged);

            return layout;
        }
    }

}

/*
 * Routes map input to one drawing tool at a time and draws that tool's rubber band. Each tool is
 * an IDrawInMap, and a shared NotDrawing instance stands in when none is active. Toolbar buttons,
 * keyboard shortcuts, popup menus and lasso selection all switch tools through Activate. Mouse
 * events pass to the active tool together with the marks under the mouse, the rubber band and the
 * magnet. CommandHandlerInitialisieren must run before ProcessKeys or any tool button is used,
 * because it creates the tools and the command list those paths read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OpenTK;
using LanraVia;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;
using static LanraVia.Localization.AppResources;
using Eto.Drawing;
using QvLoc.Resources;
using BelviVo.UI;
using static BelviVo.QvxApp;
using BelviVo.UI.Icons;
using static BelviVo.Helper;
using MapControlWithToolbar = BelviVo.UI.Maps.MapControlWithToolbar;
using eDrawGroup = Wj.Qjd;

namespace SylaNor.Maps.World.Draw
{
    public partial class DrawManager : IRenderObject
    {
        /// <summary>
        /// Supplies the marks under the mouse, read from its _found list on every mouse event
        /// forwarded to the active tool.
        /// </summary>
        readonly ObjectsUnderMouse _objectsUnderMouse;
        readonly Rubberband _rubberBand;
        readonly Magnet _magnet;
        EnterCoordinate _enterCoordinate;
        readonly IMapControlQvx1 _mapControl;
        /// <summary>
        /// Fallback placed in _active whenever a tool is switched off, so _active is never null.
        /// </summary>
        IDrawInMap _notDrawing = new NotDrawing();
        IDrawInMap _active = new NotDrawing();
        IDrawInMap _drawRoute;
        IDrawInMap _drawTrack;
        IDrawInMap _drawInsert;
        IDrawInMap _drawAppend;
        IDrawInMap _drawCut;
        IDrawInMap _drawJoin;
        IDrawInMap _drawMove;
        IDrawInMap _drawDelete;
        IDrawInMap _drawSelect;
        /// <summary>
        /// Last cursor name seen by AdjustCursor, kept so the progress display is cleared only when
        /// the name changes.
        /// </summary>
        string _cursor;

        public DrawManager(ObjectsUnderMouse objectsUnderMouse, WaypointEx waypoint, IMapControlQvx1 mapControl)
        {
            _objectsUnderMouse = objectsUnderMouse;
            _mapControl = mapControl;
            _rubberBand = new Rubberband(mapControl);
            _magnet = new Magnet(waypoint);
        }

        public IWorldShape WorldShape { set { _rubberBand.WorldShape = value; } }

        public ReportProgressDelegate ReportProgress { get { return _mapControl.ReportProgress; } }

        /// <summary>
        /// Reports an empty name while no tool is active, even though the fallback object has its
        /// own CursorName.
        /// </summary>
        public string CursorName { get { return _active.IsActive ? _active.CursorName : string.Empty; } }

        public void AdjustCursor()
        {
            // Compares against the cached name so repeated calls with an unchanged tool do not
            // clear the progress display each time.
            if (_cursor != CursorName)
            {
                _cursor = CursorName;
                _mapControl.ReportProgress("", eReportStatus.Clear, 0);
            }
        }

        public async Task<bool> ProcessMouse(CurrentMouseKeysStatus mouse, Coordinate coo)
        {
            // Mouse events with the Control key held are left unhandled by the drawing tools.
            if (mouse.KeyControl)
            {
                return false;
            }

            try
            {
                _magnet.CheckHighlight();
                // The active tool decides first; a true result means it consumed the event.
                bool retVal = await _active.HandleMouseAsync(mouse, coo, _objectsUnderMouse._found, _rubberBand, _magnet);
                // Only when the tool leaves key code 27 unhandled and a tool is active does the
                // manager stop the tool itself. Stop is sent through Application.Instance.Invoke
                // to run on the UI thread, and the event then counts as handled.
                if (!retVal && mouse.Key(27) && _active.IsActive)
                {
                    Application.Instance.Invoke(new Action(() => Stop()));
                    retVal = true;
                }
                return retVal;
            }
            catch (Exception ex)
            {
                // Any failure in a tool is shown to the user and reported as handled, so the map
                // does not also process the event.
                ShowErrorMessage(ex);
                return true;
            }
        }

        public void ProcessRightMouse(Coordinate coo)
        {
            // A right click is passed on as a synthetic double click with no marks under the
            // mouse. The returned task is not awaited, so the caller does not wait for the tool to
            // finish.
            _active.HandleMouseAsync(new CurrentMouseKeysStatus { state = eMouseStatus.DoubleClick }, coo, null, _rubberBand, _magnet);
        }

        /// <summary>
        /// Switches tools in a fixed order: turn off the current tool, hide the rubber band,
        /// refresh the magnet highlight, then flag the new tool. If activate is false, _active
        /// falls back to _notDrawing. For example, clicking an active tool's button calls this with
        /// activate false, which turns it off, and the placeholder takes over.
        /// </summary>
        void Activate(IDrawInMap aDrawTool, bool activate)
        {
            _active.IsActive = false;
            _rubberBand.Hide();
            _magnet.CheckHighlight();
            aDrawTool.IsActive = activate;
            _active = activate ? aDrawTool : _notDrawing;
            if (activate)
            {
                _mapControl.SetFocus();
            }
        }

        void Stop()
        {
            Activate(_active, false);
        }

        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (_active.IsActive)
            {
                // The rubber band is drawn only while a tool is active; with no tool active
                // nothing is rendered.
                if (_rubberBand != null)
                {
                    _rubberBand.Render(shader_params);
                }
            }
        }

        /// <summary>
        /// Tool that was active before a lasso selection began, restored when the lasso finishes;
        /// null if none was active.
        /// </summary>
        IDrawInMap _resume;

        public void SelectByLasso(Action<LocationArea> afterselectaction)
        {
            // Callback run by the temporary selection tool. A null area skips the caller's action,
            // but the previous tool is restored or the lasso tool switched off either way.
            Action<LocationArea> action = new Action<LocationArea>(area=>
                {
                    if (area != null)
                    {
                        afterselectaction(area);
                    }
                    if (_resume != null)
                    {
                        Activate(_resume, true);
                    }
                    else
                    {
                        Activate(_active, false);
                    }
                });
            // Must be recorded before Activate below, because Activate replaces _active with the
            // lasso tool.
            _resume = _active.IsActive ? _active : null;
            SelectInMap drawSelect = new SelectInMap(action);
            Activate(drawSelect, true);
        }

        public bool ProcessPopup(MenuItemCollection menu, IMark pointOrPoly, bool isSelected, bool isalk)
        {
            IMarkPoint point = pointOrPoly as IMarkPoint;
            // Only point marks get a menu entry, and only while a tool is active; otherwise the
            // result just reports whether a tool is active.
            if (point == null || !_active.IsActive)
            {
                return _active.IsActive;
            }

            if (_active.CanUsePoint)
            {
                // The menu command replays a press followed by a double click at the point's
                // coordinate. The magnet is forced on for both, and its earlier state is restored
                // afterwards.
                PopupMenuCommandEx menuCommand = new PopupMenuCommandEx(new EventHandler<EventArgs>(async (s, e) =>
                {
                    bool magnetActive = _magnet.IsActive;
                    _magnet.IsActive = true;
                    try
                    {
                        // The press is sent without a rubber band; only the double click gets it.
                        await _active.HandleMouseAsync(new CurrentMouseKeysStatus { state = eMouseStatus.Down }, point.Coordinate, new List<IMarkEx> { DbHelper.NewMarkEx(pointOrPoly) }, null, _magnet);
                        await _active.HandleMouseAsync(new CurrentMouseKeysStatus { state = eMouseStatus.DoubleClick }, point.Coordinate, new List<IMarkEx> { DbHelper.NewMarkEx(pointOrPoly) }, _rubberBand, _magnet);
                    }
                    catch (Exception)
                    {
                    }
                    _magnet.CheckHighlight();
                    _magnet.IsActive = magnetActive;
                    _mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
                }))
                {
                    MenuText = _active.UsePointCommandLabel + " " + pointOrPoly.Name
                };
                menuCommand.AllowedInitially = eDrawGroup.EditInMap;

                // For a selected mark the command goes to the top of the menu, and a separator
                // inserted first ends up below it. Otherwise a separator and then the command are
                // appended at the end.
                if (isSelected)
                {
                    if (isalk)
                    {
                        menu.Insert(0, new SeparatorMenuItem());
                    }
                    menu.Insert(0, menuCommand);
                }
                else
                {
                    if (isalk)
                    {
                        menu.Add(new SeparatorMenuItem());
                    }
                    menu.Add(menuCommand, 0);
                }
            }
            // Returns true whenever a tool is active and the mark is a point, even if the tool
            // cannot use points and no entry was added.
            return true;
        }

        public void AddChild(IRenderObject child, RenderLayer layer, bool last)
        {
        }

        /// <summary>
        /// The draw manager never reports pickable objects.
        /// </summary>
        public bool Pick(Vector3 position, Coordinate coo, ref List<object> found)
        {
            return false;
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Stored in doy and not read anywhere else here.
        /// </summary>
        public bool RenderLast { get => doy; set => doy = value; }


        internal StatusButtonEx DrawingPolylineCommand;
        internal StatusButtonEx DrawAppendCommand;
        internal StatusButtonEx DrawCutCommand;
        internal StatusButtonEx DrawJoinCommand;
        internal StatusButtonEx DrawMoveCommand;
        internal StatusButtonEx DrawInsertCommand;
        internal StatusButtonEx DrawDeleteCommand;
        internal StatusButtonEx DrawSelectionCommand;
        internal CheckButtonEx DrawMagnetCommand;
        internal CheckButtonEx DrawEnterCoordinateCommand;
        List<StatusButtonEx> _allCommands;
        bool doy;

        internal void CommandHandlerInitialisieren(MapControlWithToolbar mainControl)
        {
            // The check button's callback switches the magnet directly, so the button state and
            // _magnet.IsActive stay in step.
            DrawMagnetCommand = new CheckButtonEx(value => _magnet.IsActive = value,
                (DrawSnap + "(s)"), Keys.S, "DrawSnap", "Edit2", eDrawGroup.EditInMap);
            // The callback reads _enterCoordinate only when toggled; the field is assigned on the
            // next line because EnterCoordinate needs this button.
            DrawEnterCoordinateCommand = new CheckButtonEx(value => _enterCoordinate.IsActive = value,
                (Resources7.r3962 + "(F9)"), Keys.C, "DrawSnap", "Edit2", eDrawGroup.EditInMap2);
            _enterCoordinate = new EnterCoordinate(DrawEnterCoordinateCommand, this);

            // Each tool button first makes this map control the active one, then toggles its tool.
            // Every tool is constructed after its button because it receives the button.
            DrawSelectionCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawSelect, !_drawSelect.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("edit.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = DrawingPolyline,
                AllowedInitially = eDrawGroup.EditInMap2,
                Shortcut = Keys.O
            };

            _drawSelect = new SelectInMap(DrawSelectionCommand.Button);

            DrawAppendCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawAppend, !_drawAppend.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("Edit.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = DrawAddPoints,
                Allowed = eDrawGroup.EditInMap,
                Shortcut = Keys.A
            };
            _drawAppend = new AppendPoints(DrawAppendCommand.Button, this);

            DrawMoveCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawMove, !_drawMove.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("edit5.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = DrawMovePoints,
                AllowedInitially = eDrawGroup.EditInMap,
                Shortcut = Keys.M
            };

            _drawMove = new MovePoints(DrawMoveCommand.Button, this);

            DrawInsertCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawInsert, !_drawInsert.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("edit4.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = DrawInsert,
                AllowedInitially = eDrawGroup.EditInMap,
                Shortcut = Keys.I
            };

            _drawInsert = new InsertPoints(DrawInsertCommand.Button, this);

            DrawDeleteCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawDelete, !_drawDelete.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("edit3.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = DrawDeletePoints,
                AllowedInitially = eDrawGroup.EditInMap,
                Shortcut = Keys.D
            };

            _drawDelete = new DeletePoints(DrawDeleteCommand.Button, this);

            DrawCutCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawCut, !_drawCut.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("Edit3.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = Resources7.r3960,
                AllowedInitially = eDrawGroup.EditInMap2,
                Shortcut = Keys.T
            };

            _drawCut = new DrawCut(DrawCutCommand.Button, this);

            DrawJoinCommand = new StatusButtonEx((s, e) => { MapsManager.Active = mainControl; Activate(_drawJoin, !_drawJoin.IsActive); })
            {
                Image = IconFactory.GetToolbarDynamicIcon("edit4.png", 0, 2),
                ToolbarGroup = "Edit2",
                ToolTip = Resources7.r3961,
                AllowedInitially = eDrawGroup.EditInMap2,
                Shortcut = Keys.J
            };

            _drawJoin = new DrawJoin(DrawJoinCommand.Button, this);

            // Only these seven buttons are scanned by ProcessKeys; the magnet and coordinate check
            // buttons are handled separately there.
            _allCommands = new List<StatusButtonEx>() { DrawAppendCommand, DrawCutCommand, DrawJoinCommand, DrawMoveCommand, DrawInsertCommand, DrawDeleteCommand, DrawSelectionCommand };
            foreach (var x in _allCommands)
            {
                // Adds the shortcut's name to each tooltip, so a button with Keys.M gets " M"
                // appended.
                x.ToolTip = x.ToolTip + " " + x.Shortcut.ToString();
            }
        }

        public bool ProcessKeys(CurrentMouseKeysStatus _keys)
        {
            bool handled = false;
            // Invoke runs the lambda synchronously on the UI thread, so handled is set before the
            // method returns.
            Eto.Forms.Application.Instance.Invoke(()=>
            {
                Keys shortcut;

                foreach (var x in _allCommands)
                {
                    shortcut = x.Shortcut;
                    // Takes the first character of the key's name, for example 'O' from Keys.O,
                    // and tests it against the pressed key.
                    char c2 = shortcut.ToString().ToCharArray()[0];
                    if (_keys.Key(c2))
                    {
                        x.Execute();
                        handled = true;
                    }
                }

                shortcut = DrawMagnetCommand.Shortcut;
                char c = shortcut.ToString().ToCharArray()[0];
                if (_keys.Key(c))
                {
                    // The two check buttons are flipped through their Checked state instead of
                    // executing a command.
                    DrawMagnetCommand.Checked = !DrawMagnetCommand.Checked;
                    handled = true;
                }

                shortcut = DrawEnterCoordinateCommand.Shortcut;
                char c1 = shortcut.ToString().ToCharArray()[0];
                if (_keys.Key(c1))
                {
                    DrawEnterCoordinateCommand.Checked = !DrawEnterCoordinateCommand.Checked;
                    handled = true;
                }
            });

            return handled;
        }

        internal void CommandHandlerRegistrieren(MapControlWithToolbar mainControl)
        {

            // Toolbar entry that toggles the same selection tool as DrawSelectionCommand. It needs
            // _drawSelect, which CommandHandlerInitialisieren creates.
            DrawingPolylineCommand = new StatusButtonEx((s, e) =>
            {
                MapsManager.Active = mainControl;
                Activate(_drawSelect, !_drawSelect.IsActive);
            })
            {
                Image = IconFactory.GetToolbarDynamicIcon("Edit2.png", 0, 2),
                ToolbarGroup = "Edit",
                Allowed = eDrawGroup.EditInMap2,
                ToolTip = DrawingPolyline
            };
        }

        public bool GetPopupMenu(Selection selection, Coordinate coo, out Eto.Forms.MenuItem item)
        {
            // do/while(false) works as a block that can be left with break; both exits lead to the
            // "no item" result below.
            do
            {
                // The move entry is offered only while no tool is active and the move tool accepts
                // the selection.
                if (_active.IsActive)
                {
                    break;
                }
                if (!_drawMove.CanWorkOn(selection))
                {
                    break;
                }
                PopupMenuCommandEx mnu = new PopupMenuCommandEx((s, e) =>
                {
                    Activate(_drawMove, true);
                    // Starts the move at the clicked coordinate with the shared rubber band and
                    // magnet. The task is not awaited.
                    _drawMove.StartAsync(selection, _rubberBand, _magnet, coo);
                })
                {
                    MenuText = LanraVia.Localization.AppResources.DrawMove,
                    Image = IconFactory.GetToolbarDynamicIcon("edit5.png", 0, 2),
                    AllowedInitially = eDrawGroup.EditInMap
                };
                item = mnu.CreateMenuItem();
                return true;
            }
            while (false);
            item = null;
            return false;
        }

        public void AppendPoints(bool v, ITourPlanner tourPlanner)
        {
            // The magnet button, the magnet and the append tool are all switched to the same value
            // v.
            DrawMagnetCommand.CheckButton(v);
            _magnet.IsActive = v;
            Activate(_drawAppend, v);
            if (v)
            {
                (_drawAppend as AppendPoints).VvQ(tourPlanner);
                // ActiveInstance may be null, in which case no control receives focus.
                MapsManager.ActiveInstance?.SetFocus();
            }
        }
    }
}

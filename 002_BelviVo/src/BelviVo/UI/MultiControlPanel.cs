/*
 * Hosts a list of IControl instances and rebuilds the panel's Content from that list each time the
 * list or the arrangement mode changes. AddControl, Set and both RemoveControl overloads change
 * the list and then call Update, which sorts by Order and shows nothing, the single control, a
 * table, a chain of splitters or a tab control, depending on how many controls there are and on
 * the mode. Activate can only pick a tab after Update has built the TabControl.
 * AddMapWindowControls adds context-menu commands that run caller callbacks or set Mode, which
 * saves the choice to the application settings and rebuilds the layout.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using System;
using System.Collections.Generic;

namespace BelviVo.UI
{
    /// <summary>
    /// Panel that may contain one or more controls
    /// </summary>
    public class MultiControlPanel : Panel
    {
        /// <summary>
        /// Each element is cast to Control when Update builds the layout, so every entry must also
        /// be an Eto Control. Update re-sorts the list by Order on every rebuild.
        /// </summary>
        internal List<IControl> _controls;
        private MultiControlPanelMode _mode;
        /// <summary>
        /// The arrangement mode of the multi control panel
        /// </summary>
        public MultiControlPanelMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value)
                    return;

                _mode = value;

                // The setting is written before Update, so the choice is saved even when Update
                // returns early during shutdown.
                QvxApp.Settings.MainWindowLayout.MultiControlPanelMode = Mode;

                Update();
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public MultiControlPanel()
        {
            _controls = new List<IControl>();
            Visible = false;
            _mode = MultiControlPanelMode.Tabbed;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mode">arrangement</param>
        public MultiControlPanel(MultiControlPanelMode mode)
        {
            _controls = new List<IControl>();
            Visible = false;
            _mode = mode;
        }
        /// <summary>
        /// Add a control
        /// </summary>
        /// <param name="control">control to be added</param>
        /// <param name="index">Optional position where to add the control</param>
        public void AddControl(IControl control, int index = int.MaxValue)
        {
            // A duplicate is not inserted again or moved; it only becomes the selected tab.
            if (_controls.Contains(control))
            {
                Activate(control);
                return;
            }
            // With the default int.MaxValue, or any index at or past the end, the control is
            // appended. Update then sorts by Order, so Order decides the final position rather
            // than index.
            if (index < _controls.Count)
                _controls.Insert(index, control);
            else
                _controls.Add(control);
            // Activate searches the pages of the current TabControl, so it must run after Update
            // has built them.
            Update();
            if (_controls.Contains(control))
                Activate(control);
        }
        /// <summary>
        /// Replace the panel by a single control
        /// </summary>
        /// <param name="control">control</param>
        public void Set(IControl control)
        {
            // If the control is already present, the other controls stay. Otherwise the whole list
            // is replaced by this one control.
            if(_controls.Contains(control))
            {
                Activate(control);
                Visible = true;
                return;
            }

            _controls.Clear();
            _controls.Add(control);
            Update();
            Visible = true;
        }

        /// <summary>
        /// Does nothing outside tabbed mode, or when Content is not a TabControl. For example, with
        /// a single control Content is that control itself, so there is no tab to select.
        /// </summary>
        private void Activate(IControl control)
        {
            if (_mode != MultiControlPanelMode.Tabbed)
                return;

            TabPage page = null;
            var tabControl = Content as TabControl;

            if (tabControl != null)
                foreach(var i in tabControl.Pages)
                    if (i.Content.Equals(control))
                    {
                        page = i;
                        break;
                    }

            if (page != null)
                tabControl.SelectedPage = page;
        }
        /// <summary>
        /// Remove a control
        /// </summary>
        /// <param name="control">control to remove</param>
        public void RemoveControl(IControl control)
        {
            if (!_controls.Contains(control))
                return;

            _controls.Remove(control);
            Update();
        }

        /// <summary>
        /// Remove a control by its type
        /// </summary>
        /// <param name="typeName">name of type that shall be removed</param>
        public void RemoveControl(string typeName)
        {
            // A null or empty typeName matches the first control in sorted order, so that control
            // is removed. Only the first match is removed, and the break is required because the
            // IControl overload removes from the list being enumerated.
            foreach (var control in _controls)
                if (control.GetType().Name == typeName || string.IsNullOrEmpty(typeName))
                {
                    RemoveControl(control);
                    break;
                }

            // Only this overload hides the panel when it becomes empty; RemoveControl(IControl)
            // leaves Visible unchanged.
            Visible = (_controls.Count > 0);
        }

        private void Update()
        {
            if (QvxApp.ShutDownInProgress)
                return;

            // Sorting by Order is done on every rebuild, so every layout below shows the controls
            // in ascending Order.
            _controls.Sort((a, b) => (a.Order.CompareTo(b.Order)));

            if (_controls.Count == 0)
            {
                Content = null;
                return;
            }

            if (_controls.Count == 1)
            {
                Content = (Control)_controls[0];
                return;
            }

            // Table cells are added with scaling in both directions. Vertical gives one column
            // with a row per control, and horizontal gives one row with a column per control.
            if (_mode == MultiControlPanelMode.TableHorizontal || _mode == MultiControlPanelMode.TableVertical)
            {
                TableLayout layout;

                if (_mode == MultiControlPanelMode.TableVertical)
                {
                    layout = new TableLayout(1, _controls.Count);

                    for (int i = 0; i < _controls.Count; i++)
                        layout.Add((Control)_controls[i], 0, i, true, true);
                } else
                {
                    layout = new TableLayout(_controls.Count, 1);

                    for (int i = 0; i < _controls.Count; i++)
                        layout.Add((Control)_controls[i], i, 0, true, true);
                }

                layout.Spacing = new Size(2, 2);

                Content = layout;
                return;
            }

            if (_mode == MultiControlPanelMode.SplitterHorizontal || _mode == MultiControlPanelMode.SplitterVertical)
            {
                // Nests splitters so that each control gets an equal share. With three controls
                // the first splitter gives 1/3 to control 0, and a nested splitter at 1/2 shares
                // the rest between controls 1 and 2. With four, the fractions are 1/4, 1/3 and
                // 1/2.
                double relPos;
                Splitter root;
                Splitter splitter;
                double count;

                count = _controls.Count;
                relPos = 1.0 /  count;

                Splitter first = new Splitter();
                first.Orientation = (_mode == MultiControlPanelMode.SplitterHorizontal) ? Orientation.Horizontal : Orientation.Vertical;
                first.FixedPanel = SplitterFixedPanel.None;
                first.RelativePosition = relPos;
                first.Panel1 = (Control)_controls[0];
                first.Panel2 = (Control)_controls[1];
                root = first;
                splitter = root;
                
                for(var i = 2; i < _controls.Count; i++)
                {
                    count -= 1.0;
                    relPos = 1.0 / count;

                    Splitter s = new Splitter();
                    s.Orientation = (_mode == MultiControlPanelMode.SplitterHorizontal) ? Orientation.Horizontal : Orientation.Vertical;
                    s.FixedPanel = SplitterFixedPanel.None;
                    s.RelativePosition = relPos;
                    // The previous splitter's Panel2 is read here before it is replaced by the new
                    // splitter, which moves the last control one level deeper.
                    s.Panel1 = splitter.Panel2;
                    s.Panel2 = (Control)_controls[i];
                    splitter.Panel2 = s;
                    splitter = s;
                }
                Content = root;
                return;
            }

            // A mode matching none of the branches above leaves Content as it was.
            if (_mode == MultiControlPanelMode.Tabbed)
            {
                TabControl control;

                // A new TabControl is created on each rebuild, so the previous tab selection is
                // not kept; AddControl and Set reselect through Activate afterwards.
                control = new TabControl();
                control.BackgroundColor = SystemColors.Control;

                control.SelectedIndexChanged += Control_SelectedIndexChanged;

                foreach (IControl c in _controls)
                {
                    control.Pages.Add(new TabPage { Content = (Control)c, Text = c.Title });
                }
                Content = control;
            }
        }

        private void Control_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var tabCtrl = sender as TabControl;
            var ctrl = tabCtrl.SelectedPage.Content as IControl;

            // An exact type comparison, so a subclass of MapControlWithToolbar does not become the
            // active map.
            if (ctrl.GetType().Equals(typeof(BelviVo.UI.Maps.MapControlWithToolbar)))
            {
                QvxApp.MapsManager.Active = (BelviVo.UI.Maps.MapControlWithToolbar)ctrl;
            }
        }

        /// <summary>
        /// Add a controlmenu entry "mapwindows", which allows to create another map window
        /// </summary>
        /// <param name="menu">existing menu</param>
        /// <param name="newaction">delegate opening a window, args => true if a new one (splitscreen is full), or existing window</param>
        /// <param name="closeaction">delegate closing a window</param>
        /// <param name="win">parent window</param>
        public void AddMapWindowControls(ContextMenuEx menu, Action<bool> newaction, Action closeaction, BelviVo.UI.Maps.MapControlWithToolbar win)
        {
            menu.Items.Add(new SeparatorMenuItem());

            // Calls newaction with false. The "..." entry below calls it with true and starts
            // disabled.
            var menuNew = new PopupMenuCommandEx((s, e) =>
            {
                newaction(false);
            })
            {
                Text = AppResources.TextNewMapWindow,
                AllowedInitially = Wj.Qjd.MultiMapwindows
            };
            menu.Items.Add(menuNew, 0);

            var menuNew2 = new PopupMenuCommandEx((s, e) =>
            {
                newaction(true);
            })
            {
                Text = AppResources.TextNewMapWindow + " ...",
                Enabled = false,
                AllowedInitially = Wj.Qjd.MultiMapwindows
            };
            menu.Items.Add(menuNew2, 0);
            menu.Items.Add(new SeparatorMenuItem());

            // The check states reflect Mode at the time the menu is built, and choosing one goes
            // through the Mode setter, which saves and rebuilds. This menu offers no splitter
            // arrangement.
            var menuTabs = new PopupMenuCheckCommand((s, e) =>
            {
                Mode = MultiControlPanelMode.Tabbed;
            })
            {
                Text = string.Format(AppResources.ArrangeIn, AppResources.ArrangeTabs),
                Checked = (Mode == MultiControlPanelMode.Tabbed),
                AllowedInitially = Wj.Qjd.MultiMapwindows
            };
            menu.Items.Add(menuTabs, 0);

            var menuH = new PopupMenuCheckCommand((s, e) =>
            {
                Mode = MultiControlPanelMode.TableHorizontal;
            })
            {
                Text = string.Format(AppResources.ArrangeIn, AppResources.ArrangeHorizonzal),
                Checked = (Mode == MultiControlPanelMode.TableHorizontal),
                AllowedInitially = Wj.Qjd.MultiMapwindows
            };
            menu.Items.Add(menuH, 0);

            var menuV = new PopupMenuCheckCommand((s, e) =>
            {
                Mode = MultiControlPanelMode.TableVertical;
            })
            {
                Text = string.Format(AppResources.ArrangeIn, AppResources.ArrangeVertical),
                Checked = (Mode == MultiControlPanelMode.TableVertical),
                AllowedInitially = Wj.Qjd.MultiMapwindows
            };
            menu.Items.Add(menuV, 0);

            menu.Items.Add(new SeparatorMenuItem());

            var menuClose = new PopupMenuCommandEx((s, e) =>
            {
                closeaction();
            })
            {
                Text = AppResources.TextCloseMapWindow
            };
            // Closing is offered only when more than one control is present at the time the menu
            // is built.
            menuClose.Enabled = (_controls.Count > 1);
            menu.Items.Add(menuClose, 0);
        }
    }
}

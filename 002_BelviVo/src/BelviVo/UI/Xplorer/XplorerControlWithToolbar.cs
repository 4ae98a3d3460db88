/*
 * Builds an explorer panel: a toolbar row above a tree, list and details view held in two nested
 * splitters, with toolbar commands that act on the current selection. The constructor creates the
 * three views and reads the splitter positions from the XPlorer settings. It then builds the
 * commands, and only after that the toolbar, which takes their buttons. Close writes the positions
 * back, so the next panel opens with the same layout. Setting Selection refreshes the toolbar, the
 * Update methods pass change notices on to the list and details views, and ToPanelsMode rearranges
 * which views fill the splitters.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using Eto.Drawing;
using Eto.Forms;
using Splitter = Eto.Forms.Splitter;
namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout, IControl, IXplorerPanel
    {
        /// <summary>
        /// Title has no field of its own; it reads and writes the text of the Xplorer button, which
        /// is the first button on the toolbar.
        /// </summary>
        public string Title { get { return _xplorerButton.Text; } set { _xplorerButton.Text = value; } }
        public int Order { get; set; }

        /// <summary>
        /// Outer splitter: the tree (or, in side-by-side mode, the list) in its first panel and the
        /// inner splitter in its second.
        /// </summary>
        private Splitter _splitContainer1;
        /// <summary>
        /// Inner splitter: the list stacked above the details view.
        /// </summary>
        private Splitter _splitContainer2;

        private WrappingGroupedButtonToolbar _toolbar;
        public TreeControl TreeControl;
        public ListControl ListControl;
        public DetailsControl DetailsControl;


        private int _uniqueId;
        /// <summary>
        /// Assigned only in the constructor here, from DbExtensions.NewNextID; the private setter
        /// keeps other classes from changing it.
        /// </summary>
        public int UniqueId
        {
            get { return _uniqueId; }
            private set { _uniqueId = value; }
        }

        private Selection _selection;
        public StatusButtonEx ActiveTableCommand;
        public StatusButtonEx AddCommand;
        public StatusButtonEx RefreshCommand;
        public StatusButtonEx ImportCommand;
        public StatusButtonEx ShowTablesCommand;
        public StatusButtonEx SetDbWritableCommand;
        public StatusButtonEx SetDbReadonlyCommand;
        private StatusButtonEx _arrangePanels;
        public CheckCommand ConnectedCheckCommand;
        private Button _xplorerButton;

        public XplorerControlWithToolbar()
        {
            UniqueId = DbExtensions.NewNextID;
            DetailsControl = new DetailsControl(this, null, null);
            ListControl = new ListControl(this);
            TreeControl = new TreeControl(this);
            TreeControl.Focus();

                // Relative positions stored in the settings are converted to double; Close stores
                // them back, so a layout the user dragged carries over to the next panel.
                _splitContainer2 = new Splitter
                {
                    Orientation = Orientation.Vertical ,
                    Panel1 = ListControl ,
                    Panel2 = DetailsControl ,
                    FixedPanel = SplitterFixedPanel.None,
                    RelativePosition = Convert.ToDouble(((XPlorerSettings)QvxApp.Settings.XPlorer).ListDetailsRelativePosition) ,
                    
                };
                // Minimum sizes keep list and details from being dragged to nothing; ToPanelsMode
                // lowers them to 0 to hide a view and restores these values in the default mode.
                _splitContainer2.Panel1MinimumSize = 100;
                _splitContainer2.Panel2MinimumSize = 150;

             _splitContainer1 = new Splitter
                {
                    Orientation = Orientation.Horizontal ,
                    Panel1 = TreeControl, 
                    Panel2 = _splitContainer2 ,
                    FixedPanel = SplitterFixedPanel.None,
                    RelativePosition = Convert.ToDouble(((XPlorerSettings)QvxApp.Settings.XPlorer).TreeListRelativePosition) ,

                };

                _splitContainer1.Panel1MinimumSize = 50;
                _splitContainer1.Panel2MinimumSize = 50;

            // Commands must exist before the toolbar below is built, since it takes their Button
            // properties.
            CreateCommands();

            _xplorerButton = ToolbarExExtensions.CreateButton("Xplorer", AppResources.Xplorer, "LanraVia.Xplorer", "Xplorer");
            // Clicking the Xplorer button opens ShowAddMenu rather than running a command.
            _xplorerButton.Click += ShowAddMenu;

            // Buttons are passed in toolbar order; the import-photo button comes from the
            // application-wide CommandManager rather than from this panel.
            _toolbar = new WrappingGroupedButtonToolbar(0.85f,_xplorerButton, AddCommand.Button, ActiveTableCommand.Button, ShowTablesCommand.Button, ImportCommand.Button, ((CommandManager) QvxApp.CommandManager).ImportPhotoCommand.Button,_arrangePanels.Button,SetDbWritableCommand.Button,SetDbReadonlyCommand.Button,null);

            Rows.Add(new TableRow(_toolbar));
            // Only the splitter row has ScaleHeight, so it takes all the height left after the
            // toolbar row.
            var r = new TableRow(new TableCell( (_splitContainer1) ));
                r.ScaleHeight = true;
            Rows.Add(r);
        }

        public void ToPanelsMode(XplorerControlWithToolbar.XplorerPanelsMode panelsmode)
        {
            
            // Each Panel1 is first set back to its usual view, so the hiding hits the tree and the
            // list even if side-by-side mode had moved the list into the outer splitter; a minimum
            // size of 0 lets the hidden panel collapse.
            if (panelsmode == XplorerPanelsMode.DetailsOnly)
            {
                    _splitContainer1.Panel1 = TreeControl;
                    _splitContainer1.Panel1MinimumSize = 0;
                    _splitContainer1.Panel1.Visible = false;
                    _splitContainer2.Panel1 = ListControl;
                    _splitContainer2.Panel1MinimumSize = 0;
                    _splitContainer2.Panel1.Visible = false;
            }
            else
            if (panelsmode == XplorerPanelsMode.ListDetailsSideBySide)
            {
                    // The list moves into the outer splitter beside the details, and its Visible
                    // is set back to true in case DetailsOnly had hidden it; the inner splitter's
                    // first panel is emptied.
                    _splitContainer1.Panel1 = ListControl;
                    _splitContainer1.Panel1.Visible = true;
                    _splitContainer1.Panel1MinimumSize = 50;
                    _splitContainer2.Panel1 = null;
                    _splitContainer2.Panel1MinimumSize = 0;
            }
            else
            {
                    // Default mode restores the constructor's layout and minimum sizes and shows
                    // both views again.
                    _splitContainer1.Panel1 = TreeControl;
                    _splitContainer1.Panel1MinimumSize = 50;
                    _splitContainer1.Panel1.Visible = true;
                    _splitContainer2.Panel1 = ListControl;
                    _splitContainer2.Panel1MinimumSize = 100;
                    _splitContainer2.Panel1.Visible = true;
            }

        }

        public void ActiveChanged(bool active)
        {
        }
         
        /// <summary>
        /// Resets the list, reloads the tree and then selects the node for content, awaiting that
        /// selection so the caller resumes only once it is done.
        /// </summary>
        public async System.Threading.Tasks.Task Init(UID content)   
        {
            if (Selection == null)
            {
                Selection = null;                
              
            }
             
            ListControl.ShowForward(-1);
            TreeControl.RefreshTree();
            await SelectTreeNodeAsync(content);
        }

        public UID Content
        {
            // Returns the UID of the current selection, or null when nothing is selected.
            get
            {
                var selection = Selection;

                if (selection == null)
                {
                    return null;
                }
                else
                {
                    return selection.Uid;
                }
            }
        }

        /// <summary>
        /// Saves both splitter positions to the XPlorer settings, which the constructor reads for
        /// the next panel.
        /// </summary>
        public void Close()
        {
            ((XPlorerSettings)QvxApp.Settings.XPlorer).ListDetailsRelativePosition = _splitContainer2.RelativePosition;
            ((XPlorerSettings)QvxApp.Settings.XPlorer).TreeListRelativePosition = _splitContainer1.RelativePosition;
        }

        public void SetFocus()
        {
            
        }

        public async System.Threading.Tasks.Task UpdateAfterDelete(Selection selection)
        {
            ListControl.UpdateAfterDelete(selection);
        }



        /// <summary>
        /// The list is updated before the details; on a delete, by contrast, only the list is told.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateAfterChange(Selection selection, Control control, WhatsChanging whatschanges)
        {
            ListControl.UpdateAfterChange(selection, control, whatschanges);
            DetailsControl.UpdateAfterChange(selection, control, whatschanges);
        }

        public Selection Selection
        {
            get { return _selection; }
            // Every assignment, even of the same value, calls UpdateToolbar, so the temporary swap
            // in NewSelection refreshes the toolbar twice.
            set
            {
                _selection = value;
                UpdateToolbar();
            }
        }

        public async System.Threading.Tasks.Task UpdateAfterUnitsChange()
        {
            DetailsControl.UpdateAfterUnitsChange();
        }

        /// <summary>
        /// ShowMark and SelectMark both wrap the mark in a new Selection and pass false to
        /// SelectInTreeAndListAsync, so here they behave alike.
        /// </summary>
        public async System.Threading.Tasks.Task ShowMark(IMarkEx markex)
        {
            await SelectInTreeAndListAsync(false, new Selection(markex));
        }

        public async System.Threading.Tasks.Task SelectMark(IMarkEx markex)
        {
            await SelectInTreeAndListAsync(false, new Selection(markex));
        }

        private void CreateActiveTableCommand()
        {
            // Its initial permission is Wj.Qjd.WriteableDbs; UpdateButtonText later enables or
            // disables it from the selection.
            ActiveTableCommand = new StatusButtonEx(ActiveTableCommand_Click)
            {
               Text = AppResources.Table,
               Image = IconFactory.GetToolbarDynamicIcon("LanraVia.G2", 0, 2),
               ToolbarGroup = "Table",
               AllowedInitially = Wj.Qjd.WriteableDbs
            };
        }

        public void NewSelection(IMarkEx selection)
        {
            // Runs the active table command for a mark without keeping that mark selected: the
            // current selection is saved, replaced for the call and restored afterwards. The
            // command that runs belongs to the XplorerManager's active instance, which may be a
            // different panel than this one.
            var original = Selection;

            Selection = new Selection(selection);
            QvxApp.XplorerManager.ActiveInstance.ActiveTableCommand.Execute();

            // Restoring after Execute leaves this panel's selection as it was before the call.
            Selection = original;
           
        }

        private async void OnActiveTableChanged(object sender, EventArgs e)
        {
            // The list is first refreshed as after a delete; then all panels get a TableChange
            // notice with this panel as the source.
            await UpdateAfterDelete(Selection);
            await QvxApp.XplorerManager.UpdateAllPanelsAfterChange(Selection, this, WhatsChanging.TableChange);
        }

        void UpdateButtonText()
        {
            // The button is enabled only when the selection has a table of basic database mark
            // categories. It shows Checked when the destination category is virtual, and the
            // tooltip names that category: a virtual category shown as Trees gives Checked and the
            // tooltip formatted with Trees.
            if (Selection != null && Selection.HasTable)
            {
                ActiveTableCommand.Enabled = Selection.IsBasicDatabaseMarkCategories;
                ((StatusButton)ActiveTableCommand.Button).Status = Selection.DestCategorie.IsVirtual ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal;
                ActiveTableCommand.Button.ToolTip = string.Format(AppResources.ActiveTableTooltip, Selection.DestCategorie.DisplayName);
            }
            else
            {
                // initial situation, when the active table is empty
                ((StatusButton)ActiveTableCommand.Button).Status = StatusButton.eStatus.Normal;
                ActiveTableCommand.Enabled = false;
            }
        }


        private void CreateCommands()
        {
            // Each command's ToolbarGroup string must match a section name used in
            // ApplyToolbarDefaults: Table, View or Data.
            _arrangePanels = new StatusButtonEx(MenuButtonPanelMode_Click) {
                Image = IconFactory.GetToolbarDynamicIcon("LanraVia.Zacka", 0, 2),
                Text = AppResources.ArrangePanels,
                ToolbarGroup = "View",
                AllowedInitially = Wj.Qjd.OnlyQvNotEr
            };

            ShowTablesCommand = new StatusButtonEx(ShowTablesCommand_Click)
            {
                Image = IconFactory.GetToolbarDynamicIcon("LanraVia.Tables", 0, 2),
                Text = AppResources.ShowTables,
                ToolbarGroup = "View"
            };

            // The shortcut is the platform's common modifier with N; the button sets no text, only
            // an icon.
            AddCommand = new StatusButtonEx(AddCommand_Clicked)
            {
                Shortcut = Application.Instance.CommonModifier | Keys.N,
                Image = IconFactory.GetToolbarDynamicIcon("LanraVia.Add", 0, 2),
                ToolbarGroup = "Table",
                AllowedInitially = Wj.Qjd.WriteableDbs
            };

            // Import starts disabled, whatever its initial permission.
            ImportCommand = new StatusButtonEx(ImportCommand_Clicked)
            {
                Text = "Import",
                Enabled = false,
                Image = IconFactory.GetToolbarDynamicIcon("LanraVia.Import", 0, 2),
                ToolbarGroup = "Data",
                AllowedInitially = Wj.Qjd.WriteableDbs
            };

            // A check command with menu text only; the constructor does not add it to the toolbar.
            ConnectedCheckCommand = new CheckCommand(ConnectedCheckCommand_Click)
            {
                MenuText = AppResources.CloudConnected
            };

            // Refresh has no ToolbarGroup and is not passed to the toolbar in the constructor.
            RefreshCommand = new StatusButtonEx(RefreshCommand_Click)
            {
                Text = AppResources.Refresh,
                Image = IconFactory.GetToolbarDynamicIcon("LanraVia.Refresh", 0, 2)
            };

            // The database files of the selection made writable or read-only; the command's text is
            // the mode handed on.
            SetDbWritableCommand = new StatusButtonEx(SetDbWritableCommand_Click)
            {
                Text = Wj.SJ0.Q903(152086),
                ToolbarGroup = "Data"
            };
            SetDbReadonlyCommand = new StatusButtonEx(SetDbReadonlyCommand_Click)
            {
                Text = Wj.SJ0.Q903(152142),
                ToolbarGroup = "Data"
            };

            // Created last; the constructor reads the Button properties only after CreateCommands
            // has returned.
            CreateActiveTableCommand();
        }

        public void ApplyToolbarDefaults()
        {
            // The Table section follows XplorerDefault, while View and Data share DefaultButton;
            // this needs the toolbar that the constructor builds.
            var settings = (ToolbarSettings)QvxApp.Settings.Toolbars;
            _toolbar.ShowSectionOnly("Table", settings.XplorerDefault);
            _toolbar.ShowSectionOnly("View", settings.DefaultButton);
            _toolbar.ShowSectionOnly("Data", settings.DefaultButton);
        }
    }
}

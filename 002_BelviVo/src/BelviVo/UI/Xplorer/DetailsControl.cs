/*
 * A panel that shows and edits the details of a Selection. It has an optional title row, a toolbar
 * row (options, save, name box, rating, previous/next) and a LazyTabControl whose pages implement
 * IDetails. Saving runs through Save, which calls SaveChanges to write the name and rating onto
 * every item and let each tab page refine a WhatsChanging result. The result then either refreshes
 * a map preview or goes to the command manager. UpdateDirty finishes on the UI thread by setting
 * the save button's state and the command states. The instance fields _selection and _preview
 * steer these paths. The static _lastTabIndex is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using BelviVo.UI.Icons;
using BelviVo.Settings;
using BelviVo.UI.Controls;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using Procedures = LanraVia.Db.Procedures;
using Permissions = Wj.Qjd;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Panel
    {
        public DetailsControl ParentDetailsControl { get; set; }

        /// <summary>
        /// Builds a one-column, three-row layout: row 0 holds the title, row 1 the toolbar and row
        /// 2 the tab control, which is the only row that grows vertically.
        /// </summary>
        public DetailsControl(XplorerControlWithToolbar xplorerControl, Action<Selection> actionAfterSave, string title)
        {
            _xplorer = xplorerControl;
            _actionAfterSave = actionAfterSave;
            
            _lazyTabControl = new LazyTabControl { BackgroundColor = SystemColors.Control };

            GotFocus += OnGotFocus;
            MouseDown += OnMouseDown;

            LoadComplete += det_LoadComplete;

            // The table must exist before InitUi runs, because InitUi adds the toolbar to row 1 of
            // it.
            _table = new TableLayout(1, 3);
            _table.Add(new Panel { Padding = 3, Content = _lazyTabControl }, x: 0, y: 2, xscale: true, yscale: true);

            //Info (title)
            if (!string.IsNullOrEmpty(title))
            {
                Panel titleText = new Panel
                {
                    BackgroundColor = Colors.White,
                    Padding = new Padding(12, 12, 6, 12),
                    Content = new Label {Text = title}
                };
                // Row 0 is only filled when a non-empty title is given; otherwise it stays empty
                // and the toolbar sits at the top.
                _table.Add(titleText, x: 0, y: 0, true, false);
            }

            InitUi();

            Content = _table;

        }

        /// <summary>
        /// Runs once loading is done and hands the name box to PerformEnterForTextBox; InitUi has
        /// already assigned _txtName by then.
        /// </summary>
        private void det_LoadComplete(object o, EventArgs e)
        {
            if (_txtName != null)
                PerformEnterForTextBox(_txtName);
        }

        /// <summary>
        /// Forces the page's content to load before returning it, so the caller gets a filled page
        /// and not an empty placeholder.
        /// </summary>
        public Control SelectTab(int index)
        {
            LazyTabPage lazyTabPage = _lazyTabControl.Pages[index] as LazyTabPage;
            lazyTabPage.LazyLoad();
            return lazyTabPage;
        }

        public async Task Unselect()
        {
            _selection = null;
            // Nothing is shown in place of the old selection, and the call is awaited.
            await ShowDetails(null, null);
        }

        /// <summary>
        /// Virtual entry point; it forwards the selection and an optional page type to
        /// ShowSelectionAsync.
        /// </summary>
        public virtual async Task ShowDetails(Selection selection, Type selectedtab = null)
        {
            await ShowSelectionAsync(selection, selectedtab);
        }

        /// <summary>
        /// SelectedIndex is -1 when no page is selected, and that case is ignored.
        /// </summary>
        private void LazyTabControl_SelectedIndexChanged(object senderr, EventArgs args)
        {
            if (_lazyTabControl.SelectedIndex <= -1)
                return;

            // Remembers the page per datatype in the static dictionary, so any DetailsControl
            // later showing the same datatype can reuse it; the indexer adds or overwrites.
            _lastTabIndex[_selection.Datatype] = _lazyTabControl.SelectedIndex;

            LazyTabPage lazyTabPage = _lazyTabControl.SelectedPage as LazyTabPage;
            if (lazyTabPage == null)
                return;

            // Content is loaded only when a page is first needed.
            lazyTabPage.LazyLoad();
        }

        private void InitUi()
        {
            #region Toolbars
            _optionsButton = ToolbarExExtensions.CreateButton("", Wj.SJ0.Q903(147852), Wj.SJ0.Q903(130692), null);

            _optionsButton.Click += OnOptionsButtonClick;

            _ratingControl = new RatingControl();
            _ratingControl.OnNewValue += OnRatingChanged;

            // The name box starts disabled.
            _txtName = new LabelTextbox("", "", 0, 0, false, true, "");
            _txtName.Enabled = false;
            _txtName.OnNewValue += OnNameChanged;
            _txtName.OnEnterPressed += TxtName_EnterPressed;
            _txtName.OnEscPressed += TxtName_EscapePressed;

            // The previous and next buttons carry no text; their menu texts and tooltip come from
            // the resource strings.
            _nextCommand = new StatusButtonEx(NextCommand_Click)
            {
                MenuText = Wj.SJ0.Q903(147892),
                KeyBindingEx = Wj.SJ0.Q903(147898),
                Enabled = true,
                Text = ""
            };
            _previousCommand = new StatusButtonEx(PreviousCommand_Click)
            {
                MenuText = Wj.SJ0.Q903(147946),
                ToolTip = Wj.SJ0.Q903(147952),
                Enabled = true,
                Text = ""
            };

            #endregion

            // InitCommands must run before the toolbar is laid out, because the layout below reads
            // _saveButton.Button.
            InitCommands();

            {
                // Toolbar order: options, save, the stretching name box, rating, then a nested
                // vertical group with previous and next.
                StackLayout toolbarRating = StandardLayouts.CenterVertical(_optionsButton, _saveButton.Button, new StackLayoutItem(_txtName, true), _ratingControl, StandardLayouts.CenterVertical(_previousCommand.Button, _nextCommand.Button, (object)0, (object)new Padding(0)), new Padding(3), 0.85f);
                _table.Add(toolbarRating, x: 0, y: 1, xscale: true, yscale: false);
            }
        }

        private void InitCommands()
        {
            // The save button starts disabled; only SetDirty enables it, and Allowed limits it to
            // writeable databases.
            this._saveButton = new StatusButtonEx(SaveButton_Click)
            {
                KeyBindingEx = Shortcuts.SaveKey,
                Enabled = false,
                Image = BelviVo.UI.Icons.IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(140912), 0, 2),
                Text = "",
                Allowed = Permissions.WriteableDbs
            };

            #region Commands
            _showInXplorerCommand = new Command(ShowInXplorerCommand_Executed) { Image = BelviVo.UI.Icons.IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(140882), 0, 2) };
            _changeTableCommand = new Command(ChangeTableCommand_Executed) { MenuText = "", Image = BelviVo.UI.Icons.IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(148008), 0, 2) };

            _closeCommand = new Command(CloseCommand_Executed) { MenuText = Resource.QvMenuText_Close };
            #endregion
        }

        /// <summary>
        /// Show-in-xplorer and change-table are turned off for an empty or mixed selection, for a
        /// nested control (ParentDetailsControl set) and for a control hosted in an xplorer.
        /// Otherwise they depend on the selection's flags. Tour planning hides the rating and
        /// navigation controls in every case.
        /// </summary>
        private void UpdateCommands()
        {
            if (_selection.IsEmpty || ParentDetailsControl != null || _xplorer != null || _selection.IsMixed)
            {
                _showInXplorerCommand.Enabled = false;
                _changeTableCommand.Enabled = false;
            }
            else
            {
                // The datatype name feeds both menu texts, so both commands always name the same
                // datatype.
                string datatypeName = EnumsConsts.DatatypeToString(_selection.Datatype, true);
                _showInXplorerCommand.Enabled = !_selection.IsBasicDatabaseMarkNew;
                _showInXplorerCommand.MenuText = Resource.QvMenuText_ShowIn + Wj.SJ0.Q903(10682) + datatypeName + Wj.SJ0.Q903(10690);
                _changeTableCommand.MenuText = string.Format(Resource.QvMenuText_ChangeTable, datatypeName);
                _changeTableCommand.Enabled = _selection.HasClassification() && _selection.IsWriteable;
            }

            _ratingControl.Visible = !_selection.IsTourPlanning;
            _nextCommand.Button.Visible = !_selection.IsTourPlanning;
            _previousCommand.Button.Visible = !_selection.IsTourPlanning;
        }

        /// <summary>
        /// Returns true only when the user cancels; false lets the caller go on, whether nothing
        /// was dirty or it was just saved.
        /// </summary>
        public virtual async Task<bool> CheckDirtySavedCancel()
        {
            if (_selection == null)
                return false;

            // When saving is turned off or the selection may not be edited, nothing can be saved,
            // so false is returned before any question is asked.
            if (CommandDefault.Instance().DisableAllSaveFunctions || !_selection.IsWritable || CommandOptions.Instance().DisableAllControls)
                return false;

            // A new record, not saved yet, is tracked by the new-item command,
            // any other by the save-item command, so each checks a different dirty flag.
            if (_selection.IsNewMark)
            {
                if (CommandNewItem.Instance().Dirty)
                {
                    switch (await CommandSave.SaveQuestion())
                    {
                        // Yes saves and then returns false, so the caller goes on (for
                        // example closing). Only Cancel stops it.
                        case QuestionResult.Yes:
                            Save();
                            break;
                        case QuestionResult.Cancel:
                            return true;
                    }
                }
            }
            else
            {
                if (CommandSaveItem.Instance().Dirty)
                {
                    switch (await CommandSave.SaveQuestion())
                    {
                        case QuestionResult.Yes:
                            Save();
                            break;
                        case QuestionResult.Cancel:
                            return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// _preview is set even when no map is active, so later Save calls still take the preview
        /// branch.
        /// </summary>
        internal void ShowPreviewInMap()
        {
            _preview = _selection;
            MapControlWithToolbar mapControl = QvxApp.MapsManager.ActiveInstance;
            if (mapControl == null)
                return;
            mapControl.AddSelectionNow(_preview, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        }

        /// <summary>
        /// _preview is cleared even without an active map, so Save afterwards goes back to
        /// notifying the command manager.
        /// </summary>
        protected void RemovePreviewFromMap()
        {
            if (_preview == null)
                return;

            MapControlWithToolbar mapControl = QvxApp.MapsManager.ActiveInstance;
            if (mapControl != null)
                mapControl._mapControlQvm3.RemoveSelection(_preview);

            _preview = null;
        }

        /// <summary>
        /// Writes the name straight onto every mark, then saves and notifies. The final
        /// UpdateDirty(false) overrides the dirty state Save just set, so the save button ends
        /// disabled.
        /// </summary>
        internal void SetNames(string names)
        {
            _txtName.Text = names;
            foreach (IMarkEx item in _selection)
            {
                item.Mark.Name = names;
            }
            Save(true, true);
            UpdateDirty(false);
        }


        /// <summary>
        /// Marshals to the UI thread. The save button is enabled only when dirty, a writeable
        /// database exists and the mark is not in DisabledState.
        /// </summary>
        private void SetDirty(bool dirty)
        {
            Application.Instance.Invoke(() =>
            {
                if (dirty)
                {
                    if (_selection.WriteableDbAppData != null && !_selection.Mark.Is<DisabledState>())
                    {
                        if (_saveButton != null)
                            _saveButton.Enabled = true;
                    }
                    else
                        _saveButton.Enabled = false;
                }
                else
                {
                        _saveButton.Enabled = false;
                }
            });
        }

        /// <summary>
        /// For each item, the name is rewritten only if the name box changed and the rating only if
        /// the rating control is enabled. RenameX derives a name per item from the typed text, e.g.
        /// three items give three GetName calls.
        /// </summary>
        internal void SaveChanges(out WhatsChanging v)
        {
            try
            {
                RenameX rename = new RenameX(_txtName.Text, _selection);

                for (int i = 0; i < _selection.Count; i++)
                {
                    if (_txtName.IsChanged)
                        _selection[i].Mark.Name = rename.GetName(_txtName.Text, _selection[i]);

                    if (_ratingControl.Enabled == true)
                        _selection[i].Rateable.Rating = _ratingControl.SelectedItem;
                }

                v = WhatsChanging.Updated;
                // v starts as Updated and each tab page may change it through the ref parameter,
                // so the last page to change it decides the result.
                foreach (TabPage page in _lazyTabControl.Pages)
                {
                    (page as IDetails).SaveChanges(ref v);
                }
            }
            catch (Exception)
            {
                // Any exception gives UnknownOrMixed; changes applied before the exception stay on
                // the items.
                v = WhatsChanging.UnknownOrMixed;
            }
        }

        /// <summary>
        /// Closes only when no save question was cancelled.
        /// </summary>
        private async Task CloseAsync()
        {
            if (!await CheckDirtySavedCancel())
                _close(this, null);
        }

        private void DoNothing()
        {
        }

        /// <summary>
        /// A non-writeable selection forces dirty to false, so nothing is saved and the save button
        /// turns off. dirty with bubble false marks the control dirty without saving; Save(false)
        /// just clears the dirty state.
        /// </summary>
        internal void Save(bool dirty = true, bool bubble = true)
        {
            if (_selection == null)
                return;

            if (!_selection.IsWriteable)
                dirty = false;

            if (dirty && bubble)
            {
                // An invalid selection is not saved; the details are cleared instead.
                if (!_selection.IsValid)
                {
                    ClearDetails();
                    return;
                }

                WhatsChanging x;
                // During tour planning or while a preview is shown, changes are only shown in the
                // map and are not reported to the command manager.
                if (_selection.IsTourPlanning || _preview != null)
                {
                    SaveChanges(out x);
                    ShowPreviewInMap();
                }
                else
                {
                    SaveChanges(out x);
                    QvxApp.CommandManager.UpdateAfterChange(_selection, this, x);
                }
            }

            UpdateDirty(dirty);
        }

        /// <summary>
        /// Runs SetDirty and then UpdateCommands on the UI thread; UpdateCommands reads _selection,
        /// so it must be non-null here.
        /// </summary>
        private void UpdateDirty(bool dirty)
        {
            Application.Instance.Invoke(() =>
            {
                SetDirty(dirty);
                UpdateCommands();
            });
        }

        /// <summary>
        /// Static, so the remembered page per datatype is shared across every DetailsControl.
        /// </summary>
        private static Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, int> _lastTabIndex = new Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, int>();

        private static DetailsControl _activeDetails;

        protected Button _optionsButton = null;

        bool _maximize = false;

        StatusButtonEx _nextCommand;
        StatusButtonEx _previousCommand;
        protected LabelTextbox _txtName;

        protected RatingControl _ratingControl;

        protected StatusButtonEx _saveButton;
        private Command _showInXplorerCommand;
        private Command _changeTableCommand;
        private Command _newCommand;
        private Command _closeCommand;

        /// <summary>
        /// When non-null, this sends Save into the map preview branch.
        /// </summary>
        private Selection _preview = null;
        private UITimer _timer;
        private bool _save;
        internal LazyTabControl _lazyTabControl;
        private TableLayout _table;
        internal Selection _selection;
        private XplorerControlWithToolbar _xplorer;
        private Action<Selection> _actionAfterSave;
    }
}

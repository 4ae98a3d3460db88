/*
 * Holds the application's shared edit, map and data commands as StatusButtonEx buttons and keeps
 * them in step with the current selection. The constructor builds every button once through
 * InitializeCommands, and each button is bound to its own *_Executed handler. UpdateCommands runs
 * when the selection, active control or focus changes. It skips calls that change nothing, expands
 * the explorer tree for list or explorer focus, and then queues the real refresh onto the UI
 * thread. UpdateInfoAndSaveCommands sets the Info and Save buttons' enabled state and captions
 * from a selection, and ExecuteCommand runs a command only if it is enabled.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Maps;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Icons;
using LanraVia;
using AppPermission = Wj.Qjd;

namespace BelviVo.UI
{
    public partial class CommandManager : CommandBase
    {

        /// <summary>
        /// Starts as a fresh Selection, so the comparison in UpdateCommands has a value to compare
        /// against before any update has run.
        /// </summary>
        Selection _selection = new Selection();

        /// <summary>
        /// Last active control seen by UpdateCommands and used in its no-change check; it is
        /// written inside the AsyncInvoke callback, so it lags behind the call until the UI thread
        /// runs it.
        /// </summary>
        Control _acticveControl;
        /// <summary>
        /// Last focus source, also used in the no-change check and also written late in the queued
        /// callback.
        /// </summary>
        SelectionCreator _focussedControl;
        internal string _status;

        List<CommandBase> _moreUpdater = new List<CommandBase>(); // diese Commands werden von diesen mitgepflegt

        static CommandManager _instance;

        /// <summary>
        /// Modifier combined with letter keys for shortcuts in InitializeCommands, for example
        /// ControlKey | Keys.C for Copy.
        /// </summary>
        public static Keys ControlKey
        {
            get
            {
                return Keys.Control;
            }
        }

        //
        //  Commands---
        //

        public StatusButtonEx CopyCommand;
        /// <summary>
        /// These public button fields, together with CopyCommand above, are null until the
        /// constructor's InitializeCommands call assigns them.
        /// </summary>
        public StatusButtonEx CutCommand;
        public StatusButtonEx PasteCommand;
        public StatusButtonEx DeleteCommand;
        public StatusButtonEx DuplicateCommand;
        public StatusButtonEx SelectAllCommand;
        public StatusButtonEx RenameCommand;
        public StatusButtonEx ShowInXplorerCommand;
        public StatusButtonEx RemoveFromMapCommand;
        public StatusButtonEx RemoveAllFromMapCommand;
        public StatusButtonEx QQRefreshMapCommand;
        public StatusButtonEx QRefreshMapCommand;
        public StatusButtonEx InfoCommand;
        public StatusButtonEx SaveNewCommand;
        public StatusButtonEx ShowOnDiskCommand;
        public StatusButtonEx BackupDbCommand;
        public StatusButtonEx TrashbinCommand;
        public StatusButtonEx BackupGpsCommand;
        public StatusButtonEx ImportPhotoCommand;
        public StatusButtonEx PrintListCommand;
        public StatusButtonEx ExportCommand;
        public StatusButtonEx SendCommand;
        public StatusButtonEx ShowInMapCommand;
        public StatusButtonEx ZoomInMapCommand_old;

        //
        //   ---
        //

        public CommandManager()
        {
            // Must run before UpdateInfoAndSaveCommands or any handler touches the buttons,
            // because the command fields start as null.
            InitializeCommands();
        }

        public Selection Selection
        {
            get { return _selection; }
            private set { _selection = value; }
        }


        /// <summary>
        /// Looked up again on every access and never cached, so it needs QvxApp.MapsManager.Active
        /// to be set at the moment of use.
        /// </summary>
        private IMapControlQvm3 _map => QvxApp.MapsManager.Active._mapControlQvm3;

        /// <summary>
        /// Updates the commands when the selection, the active control or the focussed control changes.
        /// </summary>
        public void UpdateCommands(Selection selection, Control activecontrol, SelectionCreator focussedcontrol)
        {
            // The call is dropped entirely, so the commands keep the state they had for the last
            // focused control.
            if (focussedcontrol == SelectionCreator.SelectionCreator_None)  // Fokus wurde von jemandem entfernt
                return;

            // A null selection is replaced by the explorer's current selection, so later steps
            // never receive null.
            if (null == selection)
                selection = XplorerControlWithToolbar.GetSelectedXplorerSelection(); // 'dummy' Selection to avoid Nre's

            // When the selection, active control and focus all match the stored values, nothing is
            // refreshed, so repeated identical notifications cost nothing.
            if (Selection == selection && _acticveControl == activecontrol && _focussedControl == focussedcontrol)
                return;

            // Only list or explorer focus moves the explorer tree, and only when an explorer
            // instance exists; focus from anywhere else leaves the tree alone.
            if (!QvxApp.XplorerManager.IsEmpty
                && (focussedcontrol == SelectionCreator.SelectionCreator_List || focussedcontrol == SelectionCreator.SelectionCreator_Xplorer))
            {
                QvxApp.XplorerManager.ActiveInstance.ExpandToSelection(selection);
            }

            // The refresh is queued with AsyncInvoke, so UpdateCommands returns before the buttons
            // change. Inside the callback, _focussedControl is assigned after _UpdateCommands, so
            // during that call it still holds the previous focus source.
            Application.Instance.AsyncInvoke(() =>
            {
                _acticveControl = activecontrol;
                _UpdateCommands(selection);
                _focussedControl = focussedcontrol;
            });
        }


        /// <summary>
        /// kommt auch vom XplorerControlWithToolbar!
        /// </summary>
        /// <param name="selection"></param>
        public void UpdateInfoAndSaveCommands(Selection selection)
        {
            // Info is disabled for a null selection or a special-folder selection; otherwise it
            // follows CanShowInfo.
            InfoCommand.Enabled = ((selection == null || selection.IsSpecialFolderSelection) ? false : selection.CanShowInfo);
            InfoCommand.Text = AppResources.Properties;

            // The selection text is shortened to 40 characters, with the dots placed toward the
            // middle. If that gives no name, the caption stays the plain Properties text.
            var name = selection == null ? null : selection.ToString().AbbrevateWithDots(40, TowardsMiddle: true);
            if (!string.IsNullOrEmpty(name))
                InfoCommand.Text = InfoCommand.Text + Properties.Resources.BackupDb + " " + name;

            // Save needs all of these: a non-null selection that is not a special folder and can
            // show info, and then CanSave decides.
            SaveNewCommand.Enabled = ((selection != null && !selection.IsSpecialFolderSelection && selection.CanShowInfo) ? selection.CanSave : false);

            // A visible button with a selection gets "Save *" plus the abbreviated name, and an
            // empty name falls back to NewXplorerDataset. For example, a selection whose text is
            // empty gives "Save *" followed by NewXplorerDataset. A null selection or a hidden
            // button gives just NewXplorerDataset.
            SaveNewCommand.Text = (selection != null && SaveNewCommand.Visible == true) ? "Save *" + selection.ToString().AbbrevateWithDots(40, TowardsMiddle: true).IfEmpty(Properties.Resources.NewXplorerDataset) : Properties.Resources.NewXplorerDataset;
        }


        /// <summary>
        /// A disabled command is ignored silently. Any exception thrown by Execute is caught and
        /// discarded, so callers get no signal that it failed.
        /// </summary>
        public void ExecuteCommand(Command command)
        {
            try
            {
                if (command.Enabled)
                    command.Execute();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Each button gets its handler, a caption from AppResources, and optionally a shortcut, a
        /// toolbar icon and group, and an Allowed permission. Buttons with no Allowed setting keep
        /// the StatusButtonEx default.
        /// </summary>
        private void InitializeCommands()
        {
            CutCommand = new StatusButtonEx(CutCommand_Executed)
            {
                Text = AppResources.AppBarCut,
                Shortcut = ControlKey | Keys.X,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.WriteableDbs
            };

            CopyCommand = new StatusButtonEx(CopyCommand_Executed)
            {
                Text = AppResources.AppBarCopy,
                Shortcut = ControlKey | Keys.C,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.WriteableDbs
            };

            PasteCommand = new StatusButtonEx(PasteCommand_Executed)
            {
                Text = AppResources.AppBarPaste,
                Shortcut = ControlKey | Keys.V,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.WriteableDbs
            };

            // Delete uses the plain Delete key with no modifier, unlike the Ctrl shortcuts above
            // it.
            DeleteCommand = new StatusButtonEx(DeleteCommand_Executed)
            {
                Text = AppResources.AppBarDeleteButtonText + "",
                Shortcut = Keys.Delete,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.WriteableDbs
            };

            RenameCommand = new StatusButtonEx(RenameCommand_Executed)
            {
                Text = AppResources.TextRename + "",
                ToolbarGroup = "",
                Allowed = AppPermission.WriteableDbs
            };

            DuplicateCommand = new StatusButtonEx(DuplicateCommand_Executed)
            {
                Text = AppResources.TextDuplicate,
                Shortcut = ControlKey | Keys.D,
                Allowed = AppPermission.WriteableDbs
            };

            SelectAllCommand = new StatusButtonEx(SelectAllCommand_Executed)
            {
                Text = AppResources.TextSelectAll,
                Shortcut = ControlKey | Keys.A
            };

            TrashbinCommand = new StatusButtonEx(TrashbinCommand_Executed)
            {
                Text = AppResources.TextTrashbin + "",
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.WriteableDbs
            };

            // Both refresh commands carry only a caption, with no shortcut or toolbar icon.
            QRefreshMapCommand = new StatusButtonEx(QRefreshMapCommand_Executed)
            {
                Text = AppResources.TextRefresh + ""
            };

            QQRefreshMapCommand = new StatusButtonEx(QQRefreshMapCommand_Executed)
            {
                Text = AppResources.TextRefreshAll + ""
            };

            ShowInMapCommand = new StatusButtonEx(ShowInMapCommand_Executed)
            {
                Text = AppResources.TextShowInMap,
                Shortcut = ControlKey | Keys.M,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = ""
            };

            RemoveFromMapCommand = new StatusButtonEx(RemoveFromMapCommand_Executed)
            {
                Text = AppResources.TextRemoveFromMap,
                Shortcut = ControlKey | Keys.R,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = ""
            };

            RemoveAllFromMapCommand = new StatusButtonEx(RemoveAllFromMapCommand_Executed)
            {
                Text = AppResources.TextRemoveAllFromMap
            };

            ShowInXplorerCommand = new StatusButtonEx(ShowInXplorerCommand_Executed)
            {
                Text = AppResources.TextShowInDb,
                Shortcut = ControlKey | Keys.B,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = ""
            };

            // Info is bound to F2 with no modifier.
            InfoCommand = new StatusButtonEx(InfoCommand_Executed)
            {
                Text = AppResources.Properties,
                Shortcut = Keys.F2,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = ""
            };

            // Starts with an empty caption; UpdateInfoAndSaveCommands fills it in from the
            // selection.
            SaveNewCommand = new StatusButtonEx(SaveNewCommand_Executed)
            {
                Text = "",
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = ""
            };

            ShowOnDiskCommand = new StatusButtonEx(ShowOnDiskCommand_Executed)
            {
                Text = AppResources.TextShowOnDisk
            };

            BackupGpsCommand = new StatusButtonEx(BackupGpsCommand_Executed)
            {
                Text = "",
                Allowed = AppPermission.WriteableDbs
            };

            BackupDbCommand = new StatusButtonEx(BackupDbCommand_Executed)
            {
                Text = "",
                Allowed = AppPermission.WriteableDbs
            };

            // Import, Export, Print and Send start disabled and stay that way until something sets
            // Enabled. Import also requires the QvPhoto permission.
            ImportPhotoCommand = new StatusButtonEx(ImportPhotoCommand_Executed)
            {
                Text = "",
                Enabled = false,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.QvPhoto
            };

            ExportCommand = new StatusButtonEx(ExportCommand_Executed)
            {
                Text = "",
                Enabled = false,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = ""
            };

            PrintListCommand = new StatusButtonEx(PrintListCommand_Executed)
            {
                Text = AppResources.TextPrintLists + "",
                Enabled = false,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.Print
            };

            SendCommand = new StatusButtonEx(SendCommand_Executed)
            {
                Text = AppResources.TextSend + "",
                Enabled = false,
                Image = IconFactory.GetToolbarDynamicIcon("", 0, 2),
                ToolbarGroup = "",
                Allowed = AppPermission.GpsSendReceive
            };
        }


        // --- Button- Actions

        private void OpenMarkCommand_Executed(object sender, EventArgs e)
        {
            // The result of FirstMark is used without a check, so this handler needs a selection
            // that holds a mark.
            IMark mark = Selection.FirstMark;
            OpenMark(mark.FilePath);
        }

        private void CopyToClipboard_Executed(object sender, EventArgs e)
        {
            // Copy and cut differ only in the DropAction stored with the current selection: Copy
            // here and Move in CutToClipboard_Executed.
            CopyPasteSelections.Init(Selection, DropAction.Copy);
        }

        private void CutToClipboard_Executed(object sender, EventArgs e)
        {
            CopyPasteSelections.Init(Selection, DropAction.Move);
        }

        private void OnTrashBinCommand_Executed(object sender, EventArgs e)
        {
            // A new Trashbin is created and searched on each call, and nothing here keeps a
            // reference to it.
            var qvxDashboard = new BelviVo.UI.Xplorer.Trashbin();
            qvxDashboard.Search();
        }

    }
}

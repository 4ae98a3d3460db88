using System;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.UI
{
    /// <summary>
    /// The handlers of the commands built in InitializeCommands; each works on the current
    /// selection.
    /// </summary>
    public partial class CommandManager
    {
        #region command handlers

        private void CutCommand_Executed(object sender, EventArgs e)
        {
            CutToClipboard_Executed(sender, e);
        }

        private void CopyCommand_Executed(object sender, EventArgs e)
        {
            CopyToClipboard_Executed(sender, e);
        }

        private void PasteCommand_Executed(object sender, EventArgs e)
        {
            AnalyzeForTasks();
        }

        private async void DeleteCommand_Executed(object sender, EventArgs e)
        {
            var selection = Selection;
            await Delete.UOF(selection, new Action(async () => await UpdateAfterDelete(selection)));
        }

        private void RenameCommand_Executed(object sender, EventArgs e)
        {
            RenameMark(null);
        }

        /// <summary>
        /// A copy of the selection is pasted into its own parent.
        /// </summary>
        private void DuplicateCommand_Executed(object sender, EventArgs e)
        {
            PasteCenter();
        }

        private void SelectAllCommand_Executed(object sender, EventArgs e)
        {
            (_acticveControl as Grid)?.SelectAll();
        }

        private void TrashbinCommand_Executed(object sender, EventArgs e)
        {
            OnTrashBinCommand_Executed(sender, e);
        }

        private void QRefreshMapCommand_Executed(object sender, EventArgs e)
        {
            QuickRefreshMap(sender, e);
        }

        private void QQRefreshMapCommand_Executed(object sender, EventArgs e)
        {
            RedrawAllTiles(sender, e);
        }

        private void ShowInMapCommand_Executed(object sender, EventArgs e)
        {
            OnShowInMap(sender, e);
        }

        private async void RemoveFromMapCommand_Executed(object sender, EventArgs e)
        {
            await _map.RemoveSelection(Selection);
        }

        private async void RemoveAllFromMapCommand_Executed(object sender, EventArgs e)
        {
            var map = _map;
            await map.RemoveSelection(new Selection(map.GetLoadedMarks(EnumsConsts.eDatatypes.AllMarks)));
        }

        private void ShowInXplorerCommand_Executed(object sender, EventArgs e)
        {
            OnShowInXplorer(sender, e);
        }

        private void InfoCommand_Executed(object sender, EventArgs e)
        {
            ShowInfoOfSelection(sender, e);
        }

        private void SaveNewCommand_Executed(object sender, EventArgs e)
        {
            var markex = Selection.MarkExFirstItem;
            if (markex != null)
                SaveAndShowMarkEx(markex);
        }

        /// <summary>
        /// Shows the selected folder or database in its folder in the file manager.
        /// </summary>
        private void ShowOnDiskCommand_Executed(object sender, EventArgs e)
        {
            string path = Selection.MarkExFirstItem?.Path;
            if (string.IsNullOrEmpty(path))
                return;
            ShowOnDisc(path);
        }

        private async void BackupGpsCommand_Executed(object sender, EventArgs e)
        {
            await BackupTools.gfP(Selection);
        }

        private async void BackupDbCommand_Executed(object sender, EventArgs e)
        {
            await BackupTools.BackupDbs(Selection);
        }

        private void ImportPhotoCommand_Executed(object sender, EventArgs e)
        {
            ImportPhotos();
        }

        private async void ExportCommand_Executed(object sender, EventArgs e)
        {
            var selection = Selection;
            await BelviVo.Export.Export.Qql(selection, new Action(() => UpdateInfoAndSaveCommands(selection)));
        }

        private async void PrintListCommand_Executed(object sender, EventArgs e)
        {
            await BelviVo.Export.Export.TqQ(Selection);
        }

        private void SendCommand_Executed(object sender, EventArgs e)
        {
            OnExternalData(sender, e);
        }

        #endregion

        #region deleting

        /// <summary>
        /// Routes go with an undo point, so the delete can be taken back.
        /// </summary>
        internal async Task D2g(Selection routes)
        {
            QvxApp.UndoManager.Add(routes, WhatsChanging.Deleted);
            if (routes.Delete(DeleteMode.Standard, null))
                await UpdateAfterDelete(routes);
        }

        /// <summary>
        /// Stored FTP passwords are removed for good; there is nothing to restore them from.
        /// </summary>
        internal async void l2B(Selection passwords)
        {
            if (passwords.Delete(DeleteMode.Permanent, null))
                await UpdateAfterDelete(passwords);
        }

        /// <summary>
        /// Folders are moved to the trash with their files.
        /// </summary>
        internal async void W22(Selection folders)
        {
            QvxApp.UndoManager.Add(folders, WhatsChanging.Delete);
            if (folders.Delete(DeleteMode.DeleteFile, QvxApp.FileOperations))
                await UpdateAfterDelete(folders);
        }

        public Task DeleteRoutePoints(Selection points) => DeletePoints(points);

        public Task DeleteTrackpoints(Selection points) => DeletePoints(points);

        public Task DeleteDrawingPoints(Selection points) => DeletePoints(points);

        /// <summary>
        /// Removes points from their mark; the mark is shown again without them.
        /// </summary>
        private async Task DeletePoints(Selection points)
        {
            var parent = points.GetParentSelection();
            QvxApp.UndoManager.Add(parent, WhatsChanging.Points);
            if (points.Delete(DeleteMode.Normal, null))
                await UpdateAfterChange(parent, null, WhatsChanging.Points);
        }

        #endregion

        #region helpers of the handlers

        /// <summary>
        /// Called by the updaters with a selection made elsewhere.
        /// </summary>
        public void UpdateSelection(Selection selection)
        {
            UpdateCommands(selection, _acticveControl, SelectionCreator.Internal);
        }

        /// <summary>
        /// The selection of the active explorer's tree.
        /// </summary>
        public Selection CurrentTreeSelection => XplorerControlWithToolbar.GetSelectedXplorerSelection();

        /// <summary>
        /// Applies a new selection to the command states.
        /// </summary>
        private void _UpdateCommands(Selection selection)
        {
            UpdateAfterSelectiontChanged(selection, _focussedControl, _acticveControl);
        }

        /// <summary>
        /// Copies the current selection into destselection, then runs after.
        /// </summary>
        public async void CopyCommands(Selection destselection, Func<Task> after)
        {
            if (await PasteSelectionsAsync(Selection, destselection, DropAction.Copy) && after != null)
                await after();
        }

        /// <summary>
        /// After data went to another place the main menu is built again, as its entries depend
        /// on what is where.
        /// </summary>
        private void CreateAllMenusAfterChanged(bool all)
        {
            Application.Instance.AsyncInvoke(() => QvxApp.MainWindow?.CreateMenu());
        }

        private Selection getSelectionDlg()
        {
            return CurrentTreeSelection;
        }

        private Task ExecuteAsync(object sender, EventArgs e)
        {
            if (sender is Command command)
                ExecuteCommand(command);
            return Task.CompletedTask;
        }

        private void OpenMark(string path)
        {
            if (!string.IsNullOrEmpty(path))
                Helper.OpenUrl(path);
        }

        private async Task RefreshDataOfActiveControls(Selection selection)
        {
            await UpdateAfterChange(selection, null, WhatsChanging.Data);
        }

        /// <summary>
        /// After the parent's info is shown, the child that was asked about is opened in its own
        /// details.
        /// </summary>
        private void OnParentInfoShown(Selection parent)
        {
            var markex = Selection.MarkExFirstItem;
            if (markex != null)
                QvxApp.XplorerManager.InfoDialogs.CreateDetail(markex);
        }

        private void RunWithSelection(Selection selection, Action action)
        {
            if (selection != null && !selection.IsEmpty)
                action();
        }

        private void AfterSelectionProcessed()
        {
            UpdateInfoAndSaveCommands(Selection);
        }

        /// <summary>
        /// Copies the rows of a list or tree as lines of text; with row -1 all rows are copied,
        /// otherwise only the selected ones.
        /// </summary>
        private void CopyActiveControl(Grid grid, int row, int column)
        {
            if (grid == null)
                return;
            var items = row < 0 && grid is GridView view && view.DataStore != null
                ? view.DataStore.Cast<object>()
                : grid.SelectedItems;
            Clipboard.Instance.Text = string.Join(Environment.NewLine, items.Select(i => i?.ToString()));
        }

        /// <summary>
        /// Shows the directions of the route that was navigated last.
        /// </summary>
        private async Task RouteShowLastRouteDirections()
        {
            var route = QvxApp.DatabaseFactory.CreateFromUid(UID.Create(QvxApp.Settings.Navi.ActiveRouteUid, QvxApp.DatabaseFactory), out string name);
            if (route != null)
                await Application.Instance.InvokeAsync(() => QvxApp.XplorerManager.InfoDialogs.CreateDetail(route));
        }

        /// <summary>
        /// The selection becomes the origin of the location search: it is shown on the map.
        /// </summary>
        private async Task SelectOriginOfLocationFinderWithRunningFindLocationsJobs()
        {
            await Application.Instance.InvokeAsync(() => ShowSelectionOnMap(this, EventArgs.Empty));
        }

        private async void GetIndirectElevation(object sender, EventArgs e)
        {
            await FillElevation(Selection);
        }

        private void OpenElevationLogViewer(object sender, EventArgs e)
        {
            OpenMark(QvxApp.Diagnose.LogFile);
        }

        private void OpenMapsModifyWmsBoundingBox(object sender, EventArgs e)
        {
            var markex = Selection.MarkExFirstItem;
            if (markex is MapEx)
                QvxApp.XplorerManager.InfoDialogs.CreateDetail(markex);
        }

        private void OnRouteCalculationError()
        {
            UpdateInfoAndSaveCommands(Selection);
        }

        private void OnRouteCalculationIncomplete()
        {
            UpdateInfoAndSaveCommands(Selection);
        }

        private async Task OnRouteCalculatedAsync(RouteEx routex)
        {
            await UpdateAfterChange(new Selection(routex), null, WhatsChanging.Points);
        }

        private async Task OnTrackSavedAsync(IMarkEx markex)
        {
            await UpdateAfterChange(new Selection(markex), null, WhatsChanging.Data);
        }

        #endregion
    }
}

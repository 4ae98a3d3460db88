/*
 * Recomputes which commands are enabled whenever the selection changes, and runs a flow that sends
 * the current selection to a destination picked in a dialog. The selection handler stores the new
 * selection, its creator and the active control in shared fields, derives boolean flags from the
 * selection, and sets each command's Enabled from combinations of those flags. The download flow
 * reads the stored Selection, so it acts on whatever the handler last recorded.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Gps;
using LanraVia.NetDrop;
using BelviVo.Gps;
using BelviVo.Import;
using BelviVo.Settings;
using BelviVo.UI.Dialogs;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BelviVo.UI
{
    public partial class CommandManager : TokenObject
    {
        

      
        private void UpdateAfterSelectiontChanged(Selection selection, SelectionCreator focussedcontrol, Eto.Forms.Control activecontrol)
        {
            // Joins the selection and focussed control text into the status line shown in the main
            // window.
            this._status = selection.ToString() + "" + focussedcontrol.ToString() + "";
            ((MainWindow)QvxApp.MainWindow).WriteStatusInfo(this._status);

            this.Selection = selection;
            // Creator is set on the stored selection so later commands can tell which control
            // produced it.
            this.Selection.Creator = focussedcontrol;
            this._acticveControl = activecontrol;
            this._focussedControl = focussedcontrol;

            var iscloud = selection.IsCloudOrFtpOrFile;
            var isconnection = selection.IsConnection;
            var issingle = selection.IsSingle;
            var isfoldersordbs = selection.IsFolders || selection.IsDbs;
            var isfolders = selection.IsFolders;
            // An empty selection never counts as writable, so canedit and every command built on
            // it stay disabled when nothing is selected.
            var iswritable = !selection.IsEmpty && selection.IsWritable;
            var issamedatatype = selection.IsAllSameDatatype;
            // Any of internal layer, GPS device list or GPS device makes isnotgps false.
            var isnotgps = !selection.IsInternalLayer && !selection.IsGpsDeviceList && !selection.IsGpsDevice;
            var canexportsend = selection.CanExportSend;

            QvxApp.MyLocationManager.UpdateActivelogInfoCommandStatus(selection);
            this.UpdateInfoAndSaveCommands(selection);

            var canedit = isnotgps && issamedatatype && iswritable;

            ShowOnDiskCommand.Enabled = isfoldersordbs && !iscloud;
            BackupDbCommand.Enabled = selection.IsDbs;
            BackupGpsCommand.Enabled = selection.IsGpsDevice;
            DeleteCommand.Enabled = canedit && !selection.IsNewMark;
            // Rename copies Delete's result, so it must be assigned after Delete.
            RenameCommand.Enabled = DeleteCommand.Enabled;
            CutCommand.Enabled = canedit && !iscloud && !isfolders;
            // Because && binds tighter than ||, a downloadable selection enables Copy even when it
            // is a GPS item or a connection.
            CopyCommand.Enabled = (isnotgps && !selection.IsConnection) && issamedatatype || selection.CanDownload;
            PasteCommand.Enabled = canedit && CopyPasteSelections.CanPaste(selection);
            DuplicateCommand.Enabled = canedit && !iscloud && !isfolders;
            SaveNewCommand.Enabled = selection.IsNewMark;
            SendCommand.Enabled = canexportsend || QvxApp.NetDropManager.CanNetDrop(selection);
            ExportCommand.Enabled = canexportsend || selection.IsPhotos;
            PrintListCommand.Enabled = canexportsend;
            ShowInXplorerCommand.Enabled = issingle && !this.FocussedControlIsXplorer && !selection.IsNewMark;
            ShowInMapCommand.Enabled = isnotgps && !iscloud && !isconnection && !isfoldersordbs;
            RemoveFromMapCommand.Enabled = !iscloud && !isconnection && !isfoldersordbs && !selection.IsGpsDeviceList;

            ((MainWindow)QvxApp.MainWindow).MacSetOutlook();
        }

        private async Task DownloadToPlaceDlg()
        {
            var destselection = getSelectionDlg();
            // A null result means the dialog produced no destination, and nothing is done.
            if (destselection == null)
                return;

            var selection = this.Selection;

            if (selection.CanDownload)
            {
                // After download, a single-folder destination is refreshed, a categories
                // destination imports the files as vector files, and any other destination gets no
                // follow-up.
                selection.Download(async (downloadedfiles) =>
                {
                    if (destselection.IsSingleFolder)
                        await QvxApp.CommandManager.UpdateAfterNew(destselection, true);
                    else if (destselection.IsCategories)
                        await ImportDialogs.ImportVectorFiles(downloadedfiles.ToArray(), destselection);
                });
            }
            else
            {
                // Selections that cannot be downloaded are copied instead, then the destination is
                // refreshed.
                QvxApp.CommandManager.CopyCommands(destselection, async () =>
                {
                    await QvxApp.CommandManager.UpdateAfterNew(destselection, true);
                });
            }
        }

	            
    }
}

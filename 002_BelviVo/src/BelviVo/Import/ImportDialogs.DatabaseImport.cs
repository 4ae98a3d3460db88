/*
 * Builds a modal import dialog in which the user picks database files that are imported into the
 * destination folder's source, with progress and a result summary shown in the dialog. A second
 * method copies a device selection into a default destination and then refreshes the explorer tree
 * at the active database.
 */
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using Wj;
using System;
using System.Threading.Tasks;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.Import
{
  public partial class ImportDialogs
  {
    public static async Task ImportSelectedFile(Selection destination, Action<Selection> refresh_action)
    {
      // Stays null until the DialogEx is constructed below; the click handler reads this variable
      // when it runs, so the dialog must be assigned before the first click is performed.
      DialogEx dialog = null;
      var title = string.Format(AppResources.TextImportInto, AppResources.DatabasesText, destination.ToString());
      Button cmdSelect = new Button() { Text = AppResources.ImportSelectFile + SJ0.Q903(346) };
      var progress = new ReportProgressControl(false, false, false);

      var txtResults = new TextBoxReadonly();
      var layout = new TableLayout()
      {
        Padding = 6,
        Spacing = new Size(5,5),
        Rows = { title,
          new StackLayout() { Items = { new StackLayoutItem(cmdSelect, HorizontalAlignment.Left) } },
          progress,
          txtResults.AsTableRow() }
      };
      cmdSelect.Click += async (s,e) =>
      {
          // Clears the progress display left by any earlier import before a new file pick.
          progress.ReportProgress("", eReportStatus.Closed);
          var files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportDbs, 
            AppResources.ImportSelectFile, "", dialog);
          // A null result from the picker leaves the dialog unchanged.
          if (files != null)
          {
            progress.Summary = "";
            var importer = new ImportManager(progress.ReportProgress);
            // The first marked item is used as a FolderItem, and its Source is the import target.
            var dest_folder = destination.MarkFirstItem as FolderItem;
            var results = await importer.Import(files, dest_folder.Source);
            // The importer returns a count; only a positive count reports success and refreshes
            // the destination.
            if (results > 0)
            {                    
              progress.ReportProgress(string.Format(AppResources.ImportSuccessful, DbHelper.CountRecords(eDatatypes.Shares, results)), eReportStatus.Info);
              refresh_action(destination);
              progress.ReportProgress("", eReportStatus.Closed);
            }
            else
              progress.ReportProgress("", eReportStatus.Closed);
            // The progress callbacks build up Summary during the import, and it is copied into the
            // read-only box here.
            txtResults.Text = progress.Summary;
            dialog.SetCloseButton();
          }
      };
      dialog = new DialogEx(Resources7.r3200, SJ0.Q903(182090), layout, SJ0.Q903(182196));
      dialog.OnlyCloseButton();
      // Opens the file picker straight away, before the modal dialog is shown.
      cmdSelect.PerformClick();
      await dialog.ShowModalAsync();
    }

    public static async Task DownloadSelectedDb(Selection device)
    {
      // Downloads only when the device allows it and its first marked item has a view model;
      // otherwise an information message is shown.
      if (device.CanDownload && device.MarkExFirstItem.Viewmodel != null)
      {
        if (await QvxApp.CommandManager.PasteSelectionsAsync(device, DefaultDest, LanraVia.DragDrop.DropAction.Copy))
        {
          // The first active database is looked up, and a Shares UID is built from its path to
          // target the tree refresh.
          var activedbs = QvxApp.DatabaseFactory.AllDbs.Find(x => x.Active);
          var share = new UID() { Datatype = eDatatypes.Shares, Path = activedbs.Path };
          //navigate to the db, so it's visible to the user
          await QvxApp.XplorerManager.Active.TreeControl.RefreshTree(share);
        }
      }
      else
      {
         Helper.Message(SJ0.Q903(181918), MessageBoxType.Information);
      }
    }
  }
}

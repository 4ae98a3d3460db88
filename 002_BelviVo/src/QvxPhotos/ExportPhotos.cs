/*
 * Builds and shows a modal dialog that copies or re-encodes the photos of a selection into a
 * folder kept in the photo settings. The folder button and the export button both read and write
 * that shared setting, so a folder picked first is used by the export that follows. Export walks
 * the selection in order and feeds a progress control that can end the loop.
 */
using System;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using System.IO;
using Eto.Forms;
using BelviVo;
using System.Threading.Tasks;
using LanraVia.Localization;
using BelviVo.UI.Xplorer.Dialogs;
using BelviVo.UI;

namespace QvxPhotos
{
  /// <summary>
  /// Dialog for export of photos
  /// </summary>
  public class ExportPhotos
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ExportPhotos()
    {
    }

    /// <summary>
    /// Static function to show dialog asynchronously
    /// </summary>
    public static async Task ShowDialog(Selection selection, Action refresh_action)
    {
      Eto.Forms.Label lblFolder;
      ReportProgressControl progress;

      ButtonEx browseButton = new ButtonEx() { Text = AppResources.ChooseFolder + Wj.SJ0.Q903(346) };

      // With no folder stored yet, the export root becomes the default, so both the label and the
      // export step have a path.
      if (string.IsNullOrEmpty(QvxApp.Settings.PhotoSettings.ExportFolder))
        QvxApp.Settings.PhotoSettings.ExportFolder = QvxApp.ExportRoot;
      lblFolder = new Eto.Forms.Label() { Text = QvxApp.Settings.PhotoSettings.ExportFolder };

      var btnLink = new LinkButton() { Text = AppResources.TextShowOnDisc };
      btnLink.Click += (s, e) => QvxApp.CommandManager.ShowOnDisc(QvxApp.Settings.PhotoSettings.ExportFolder);

      var btnBrowse = new ButtonEx() { Text = AppResources.Export };

      progress = new ReportProgressControl(true, true, false);

      browseButton.Click += (s, e) =>
      {
        String path = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ExportPhotos, AppResources.ChooseFolder, QvxApp.Settings.PhotoSettings.ExportFolder, null);
        // A cancelled or empty pick keeps the earlier folder.
        if (string.IsNullOrEmpty(path))
          return;
        QvxApp.Settings.PhotoSettings.ExportFolder = path;
        lblFolder.Text = QvxApp.Settings.PhotoSettings.ExportFolder;
      };

      btnBrowse.Click += async (s, e) =>
      {
        // A missing folder is reported as info and nothing is written; the folder is not created.
        if (!Directory.Exists(QvxApp.Settings.PhotoSettings.ExportFolder))
        {
          progress.ReportProgress(Wj.SJ0.Q903(191198) + QvxApp.Settings.PhotoSettings.ExportFolder, eReportStatus.Info, 0);
          return;
        }

        try
        {
          Int32 counter = 0;
          // The width is taken from the selection size so that every number pads to the same
          // length.
          String digits = Units.FormatLeadingZeros(selection.Count);
          foreach (IMarkEx item in selection)
          {
            Photo photo = item.Mark as Photo;
            // Percent is computed before the counter goes up. With 4 items the reports are 0, 25,
            // 50 and 75, and the loop sets no 100.
            Int32 percent = (Int32)((Single)counter / selection.Count * 100.0f);
            ++counter;
            // The loop stops when ReportProgress returns false, and files already written stay on
            // disk.
            if (!progress.ReportProgress(counter.ToString() + Wj.SJ0.Q903(8966) + photo.Name, eReportStatus.Progress, percent))
              break;

            String numbering = "";
            if (QvxApp.Settings.PhotoSettings.ExportAddNumbering)
              numbering = String.Format(Wj.SJ0.Q903(191246) + digits + Wj.SJ0.Q903(191256), counter) + Wj.SJ0.Q903(472);
            String filename = Path.Combine(QvxApp.Settings.PhotoSettings.ExportFolder, QvxApp.Settings.PhotoSettings.ExportPrefix + numbering + photo.Filename);

            // A size of 0 copies every file unchanged. A size of -1 copies only the files that
            // pass IsJpgFile, and all other files take the resize branch.
            if (QvxApp.Settings.PhotoSettings.ExportSize == 0 ||
                (QvxApp.Settings.PhotoSettings.ExportSize == -1 && photo.PathFile.IsJpgFile()))
            {
              QvxApp.FileOperations.CopyFile(photo.PathFile, filename, false, true);
            }
            else
            {
              var imageData = await HelperPhotos.LoadImage(photo, true, null);

              var resized = PhotoImage.FromBitmap(imageData.Item1).Resize(QvxApp.Settings.PhotoSettings.ExportSize);

              // A re-encoded file gets a fixed extension in place of the source one.
              filename = Path.ChangeExtension(filename, Wj.SJ0.Q903(728));
              File.WriteAllBytes(filename, resized.Encode());
            }
          }

          progress.ReportProgress(AppResources.TextDone, eReportStatus.Done, 0);
        }
        catch (Exception ex)
        {
          // Any exception stops the whole export and shows its message, so later photos are
          // skipped.
          progress.ReportProgress(ex.Message, eReportStatus.Error, 0);
        }
      };

      Eto.Forms.StackLayout panel = StandardLayouts.VerticalMargin(
        StandardLayouts.CenterVertical(browseButton, lblFolder),
        btnLink,
        QvxApp.Settings.PhotoSettings.GetGui3(0),
        StandardLayouts.CenterVertical(btnBrowse),
        progress);

      var dialog = new DialogEx(Wj.SJ0.Q903(171944), Wj.SJ0.Q903(171984) + selection.ToString(), panel, Wj.SJ0.Q903(386), null, true, true, true)
      {
        Size = new Eto.Drawing.Size(350, 350)
      };

      // The method completes only when the modal dialog closes.
      await dialog.ShowModalAsync();
    }
  }
}

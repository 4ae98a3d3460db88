using System;
using System.Threading.Tasks;

using LanraVia;
using LanraVia.Localization;
using Eto.Forms;
using Eto.Drawing;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;

#if __IPHONE__
using UIKit;
using PlatformUIViewController = UIKit.UIViewController;
using PlatformUIImage = UIKit.UIImage;
#elif __ANDROID__
using Android.Graphics.Drawables;
using View = Android.Views.View;
using PlatformUIViewController = Android.Support.V4.App.DialogFragment;
using PlatformUIImage = Android.Graphics.Drawables.Drawable;
#elif WIN
using SkiaSharp;
#endif

namespace BelviVo.Packages
{
    public class Dialogs
    {
        public async static Task SHh()
        {
            var files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.InstallPackage, LanraVia.Localization.AppResources.ImportSelectFile, "", QvxApp.MainWindow);

            if (files != null) {
                var progress = new ReportProgressControl(false, false, false);

                var txtResults = new TextBoxReadonly();

                var tbl = new TableLayout {
                    Padding = 6,
                    Spacing = new Size(5, 5),
                    Rows = { progress, txtResults.AsTableRow() }
                };

                var dlg2 = new DialogEx(AppResources.PackageInstallMenu, AppResources.PackageImport, tbl, "OK");

                Action importaction = async () => {
                    var importer = new PackageImporter();
                    foreach (var file in files) {
                        await importer.ImportAsync(file, progress.ReportProgress, null, null, true);
                    }
                    if (!importer.Imported.IsEmpty) {
                        await QvxApp.CommandManager.UpdateAfterNew(importer.Imported, false);
                        await QvxApp.XplorerManager.ShowMark(importer.Imported.MarkExFirstItem);
                    }
                    progress.ReportProgress("", eReportStatus.Finished, 0);
                    txtResults.Text = progress.Summary;
                    dlg2.SetCloseButton();
                };

                dlg2.Shown += (a, b) => {
                    importaction();
                };
                dlg2.Size = new Size(600, 450);
                dlg2.AbortButton.Text = AppResources.CloseButton;
                dlg2.OnlyCloseButton();

                await dlg2.ShowModalAsync();
            }
        }
    }
}

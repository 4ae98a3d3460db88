/*
 * Searches the chosen start folder recursively with each checked filter, collecting matches into
 * the shared _files list and building a progress summary shown in txtResults. The default button
 * stays disabled during the scan and is re-enabled only when something was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

using LanraVia;
using LanraVia.Files;
using BelviVo.UI;
using Eto.Forms;
using LanraVia.Localization;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {

        public async void Import_Handler()
        {
            if (string.IsNullOrEmpty(startfolder) || Directory.Exists(startfolder) == false)
            {
                txtResults.Text = AppResources.NoFolderSelected; ;
                return;
            }

            progress.ReportProgress("", eReportStatus.Info);
            progress.Summary = "";
            txtResults.Text = progress.Summary;
            dialog.DefaultButton.Enabled = false;

            // A fresh list per run, so results from an earlier scan are not carried over.
            _files = new List<string>();
            foreach (var chk in chkAll)
            {
                if (chk.Checked == true)
                {
                    string filter = (string)chk.Tag;
                    string label = chk.Text;

                    // Each filter is awaited before the next starts, so only one background task
                    // appends to _files at a time.
                    await Task.Run(() =>
                    {
                        try
                        {
                            var temp = QvxApp.FileOperations.GetFiles(startfolder, filter, includeFolders: false, recursive: true).Select(x => x.Folder).ToList();
                            _files.AddRange(temp);
                            progress.ReportProgress(label + " " + AppResources.FilesFound + temp.Count, eReportStatus.Progress);
                        }
                        catch (Exception ex)
                        {
                            // A failing filter is reported as an error and the loop moves on to
                            // the remaining filters.
                            progress.ReportProgress(ex.Message, eReportStatus.Error);
                        }
                    });
                }
            }

            progress.ReportProgress(AppResources.FilesFound + _files.Count, eReportStatus.Info);
            progress.ReportProgress("", eReportStatus.Info);
            txtResults.Text = progress.Summary;
            dialog.DefaultButton.Enabled = (_files.Count > 0);
        }
    }
}

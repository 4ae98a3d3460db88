/*
 * Imports a list of files as databases while a modal dialog shows progress, then closes that
 * dialog on success or writes a failure summary into its read-only text box. ImportFiles opens the
 * dialog without waiting for it, links the shared progress reporter to a new progress control, and
 * queues the work on the UI thread. That work runs the per-file import on a background task
 * through one ImportManager. ImportRouterDatabases separately walks a selection and passes each
 * map entry whose URL ends in ".erx" to the router database factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using LanraVia.Navi;
using BelviVo.UI;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        #region Import Router-Database

        /// <summary>
        /// Because this async lambda is an Action, the caller gets control back at the first await,
        /// and the matching maps are then imported one after another.
        /// </summary>
        private static readonly Action<Selection> ImportRouterDatabases = async s =>
        {
            foreach (var im in s)
                if (im is MapEx)
                {
                    var mapitem = im.Mark as MapItem;
                    if (mapitem.Url.EndsWithCaseInvariant(".erx"))
                    {
                        // The stored URL is turned into a real path before it is passed to the
                        // factory.
                        await RouterDbFactory.Import(Rootfolder.ToRealPath(mapitem.Url));
                    }
                }
        };

        #endregion

        /// <summary>
        /// A null files array does nothing. When importaction is given, it runs every time the
        /// dialog closes, whether the import succeeded, failed or was cancelled.
        /// </summary>
        public static void ImportFiles(string[] files, Action importaction = null)
        {
            if (files != null)
            {
                Selection newmarks = new Selection();
                Selection createdbindestfolder = new Selection();
                var datatypes = new List<EnumsConsts.eDatatypes>();

                var dialog = new DialogEx()
                {
                    Title = LanraVia.Localization.AppResources.DialogDatabaseSelectionTitle,
                    HasClosed = DialogEx.DialogState.CancelByOutside,
                };
                dialog.SaveLocation = true;

                var labelresult = new TextBoxReadonly() { MinHeight = 80 };
                dialog.Content = new TableLayout(
                    new TableRow(labelresult));

                if (importaction != null)
                {
                    dialog.Closed += (sender, args) => importaction.Invoke();
                }

                var progress = new ReportProgressControl();
                labelresult.Text = AppResources.MessageImport;
                labelresult.Focus();
                // The dialog is not awaited, so the import below starts while it is showing.
                dialog.ShowModalAsync(Global.MainForm);

                LanraVia.ReportProgress.SetProgress(progress);

                Application.Instance.AsyncInvoke(async () =>
                {
                    float i = 0f;
                    var factory = new ImportManager(null);
                    await Task.Run(async () =>
                    {
                        // The loop covers only 0 to 85 percent of the bar. With four files the
                        // reports are 0, 21, 42 and 63, because i is a float and each value is
                        // truncated.
                        foreach (var it in files)
                        {
                            // The loop stops at the first error or cancel, and marks created
                            // before that stay in newmarks.
                            if (factory.HasError || progress.WasCancelled)
                                break;

                            if (!progress.WasCancelled)
                                progress.ReportProgress(null, eReportStatus.report, (int)(i++ / files.Length * 85));

                            IMarkEx m = factory.CreateDatabase(it, createdbindestfolder);
                            if (m != null) newmarks.Add(m);
                        }
                    });

                    // The dialog closes by itself only when at least one database was created and
                    // there was no error or cancel.
                    if (newmarks.Count > 0 && !factory.HasError && !progress.WasCancelled)
                    {
                        dialog.Close();
                        return;
                    }

                    progress.ReportProgress("", eReportStatus.report, 0);
                    // When nothing was created, the message includes the number of files and any
                    // factory error.
                    if (newmarks.Count == 0)
                    {
                        string titel = AppResources.ImportNothingFound;
                        string sep = ", ";
                        string result = string.Format(titel, string.Join(sep, datatypes.Select(x => x.ToString())), DbHelper.CountRecords(EnumsConsts.eDatatypes.Files, files.Count()));
                        LanraVia.HelperX.AddToString(ref result, Environment.NewLine + Environment.NewLine, factory.Error);
                        labelresult.Text = result;

                        if (factory.CantImportMarks != null && factory.CantImportMarks.Count > 0)
                        {
                            string errorfiles = string.Join(", ", factory.CantImportMarks.Select(x => x.Url));
                            labelresult.Text = labelresult.Text + Environment.NewLine + Environment.NewLine +
                                               AppResources.ImportOtherTypes + Environment.NewLine + errorfiles;
                        }
                    }
                    else
                    {
                        // Some databases were created, but an error or a cancel stopped the
                        // import.
                        labelresult.Text = AppResources.ImportHasErrorMessage + Environment.NewLine + factory.Error;
                    }

                    if (progress.WasCancelled)
                    {
                        labelresult.Text = AppResources.TextCancelled + Environment.NewLine + labelresult.Text;
                    }
                });
            }
        }
    }
}

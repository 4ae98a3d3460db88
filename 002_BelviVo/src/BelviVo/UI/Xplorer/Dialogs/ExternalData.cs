/*
 * Offers two modal dialogs for moving a selection between the app and external data providers.
 * Download asks each item's own provider to fetch its file into a destination folder, shows
 * progress, and hands the local paths to a callback only when every item succeeded. ShowSendDialog
 * fills a picker with providers from GetDataProviders, lets the chosen provider supply its own
 * parameter control, and sends through QvxApp.DatabaseFactory on a background task. The static
 * _lastChoice keeps the picked provider's name across dialogs so a later picker can preselect it
 * by name.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using LanraVia.NetDrop;
using BelviVo.Database;
using BelviVo.UI.Icons;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class ExternalData
    {
        /// <summary>
        /// Name of the last provider chosen in the send picker, or null after clearing; static, so
        /// it outlives each dialog and is matched by name, not by instance.
        /// </summary>
        static string _lastChoice=null;

        /// <summary>
        /// Builds the list in a fixed order: device upload providers, then connection providers,
        /// then NetDrop devices. The NetDrop devices are added only when the QvxApp.ActualVersion
        /// check passes, and only after a scan for the selection's datatype has been awaited.
        /// </summary>
        static async Task<List<IExternalDataProvider>> GetDataProviders(Selection selection)
        {
            List<IExternalDataProvider> ret = QvxApp.DeviceManager.GetProvidersForUpload(selection);

            ret.AddRange(QvxApp.ConnectionManager.GetDataProviders(selection));

            if (QvxApp.ActualVersion.y1hd(Wj.Qjd.NetDrop))
            {
                await QvxApp.NetDropManager.Scan(selection.Datatype);

                ret.AddRange(QvxApp.NetDropManager.AvailableDevices);
            }
            return ret;
        }

        /// <summary>
        /// download the files of the selection into destpath, progress is shown in a dialog
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="destpath"></param>
        /// <param name="actionafterdownload"></param>
        public static async void Download(Selection selection, string destpath, Action<List<string>> actionafterdownload)
        {
            // Declared before the button handler so the handler's closure can close the dialog,
            // which is only created further down.
            DialogEx dialog=null;

            //container where all progress is collected
            ReportProgressControl progress = new ReportProgressControl(false);

            string info = Wj.SJ0.Q903(188290) + Environment.NewLine + selection.ToString() + Environment.NewLine + Wj.SJ0.Q903(188310) + Environment.NewLine + destpath;

            var btnStart = new Wj.IFu { Text = Wj.SJ0.Q903(188290) };
            // Items are processed one after another: each Task.Run is awaited before the next
            // starts, so downloadedfiles is never touched by two tasks at once. An item counts
            // only when its provider's Download returns true, and then its LocalPathFile is
            // recorded.
            btnStart.Click += async (s, e) => {
                try
                {
                    progress.ReportProgress(Wj.SJ0.Q903(192712), eReportStatus.Busy);

                    List<string> downloadedfiles = new List<string>();

                    foreach (var markex in selection)
                    {
                        await Task.Run(async () =>
                        {
                            var fileitem = markex.Mark as FileItem;
                            if (await fileitem.ExternalDataProvider.Download(fileitem.Properties, destpath))
                                downloadedfiles.Add(fileitem.Properties.LocalPathFile);
                        });
                    }

                    // The callback needs every item to succeed; with 3 selected and 2 returning
                    // true, 2 differs from 3, so the dialog stays open with a waiting message and
                    // nothing is handed on.
                    if (downloadedfiles.Count == selection.Count)
                    {
                        progress.ReportProgress(Wj.SJ0.Q903(13184), eReportStatus.Waiting);

                        try
                        {
                            // Any exception from closing is swallowed so actionafterdownload still
                            // receives the list.
                            dialog.Close();
                        }
                        catch (Exception)
                        {
                        }

                        actionafterdownload(downloadedfiles);
                    }
                    else
                        progress.ReportProgress(Wj.SJ0.Q903(145106), eReportStatus.Waiting);
                }
                catch (Exception ex)
                {
                    // An exception from any provider ends the loop, so later items are not
                    // attempted; the message is shown in the dialog instead.
                    progress.ReportProgress(HelperX.CreateExeptionMessage(ex), eReportStatus.CriticalError);
                }
            };

            dialog = new DialogEx(Wj.SJ0.Q903(188318), Wj.SJ0.Q903(188362),
                                    new StackLayout { Padding = 6, Spacing = 12, Orientation = Orientation.Vertical, Items = { info, progress } },
                                    Wj.SJ0.Q903(188114));
            // The dialog offers only a close button, relabelled with the standard close text.
            dialog.OnlyCloseButton();
            dialog.AbortButton.Text = AppResources.CloseButton;

            //start downloading, progress is displayed in the dialog
            btnStart.PerformClick();

            // While the modal dialog is awaited, the download started above continues through its
            // own awaits.
            await dialog.ShowModalAsync();
        }

        public ExternalData()
        {}

        /// <summary>
        /// show dialog to select destination and send the selection
        /// </summary>
        /// <param name="selection"></param>
        public static void SendOutUI(Selection selection)
        {
            SendOutUI(selection, null, null);
        }

        /// <summary>
        /// show dialog to select destination and send the selection
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="dest"></param>
        /// <param name="aftersendaction"></param>
        public static void SendOutUI(Selection selection, IExternalDataProvider dest, Action aftersendaction)
        {
            ShowSendDialog(selection, dest, aftersendaction);
        }

        static async void ShowSendDialog(Selection selection, IExternalDataProvider dest, Action aftersendaction)
        {
            Control destoptions = null;

            // Reset on each opening, so the resend question only appears after a successful send
            // from this dialog.
            selection.SentOk = false;

            var btnSend = new Wj.IFu{Text=AppResources.TextSend};

            // Refresh is only visible when no destination was passed in.
            var btnRefresh = new Eto.Forms.Button { ToolTip = AppResources.TextRefresh, Image = BelviVo.UI.Icons.IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(1296), 0, 2), Size = EtoHelper.ButtomImageSize, Style = Wj.SJ0.Q903(133756), Visible=dest==null };

            ReportProgressControl progress = new ReportProgressControl(false);

            Panel destoptionspanel = new Panel(); 

            var destpicker = new OptionPicker<IExternalDataProvider>(AppResources.TextDevice, 0, 250);

            // Each pick replaces dest, records its name and shows the provider's own parameter
            // control, which reports into the same progress control; a null pick clears the panel
            // and disables sending.
            destpicker.OnNewValue += (IExternalDataProvider v) =>
            {
                dest = v;

                _lastChoice = dest != null ? dest.Name : null;

                destoptions = dest?.SendParameterControl(selection, progress.ReportProgress) as Control;

                destoptionspanel.Content = destoptions;

                btnSend.Enabled = dest != null;
            };

            // An async Action lambda runs fire-and-forget: callers do not wait for it, and the
            // refresh button stays disabled until it finishes.
            var filldestpicker = new Action<bool>(async (full) =>
            {
                progress.ReportProgress(Wj.SJ0.Q903(192660), eReportStatus.Busy);

                btnRefresh.Enabled = false;

                try
                {

                // Assigning values to the picker can raise OnNewValue, which overwrites
                // _lastChoice, so the saved name is restored before reselecting.
                var lastchoice = _lastChoice; //remember last value, filling the picker changes it

                List<IExternalDataProvider> values;
                // A fixed destination limits the list to that one provider unless a full refresh
                // is requested.
                if (dest == null || full)
                    values = await GetDataProviders(selection);
                else
                    values = new List<IExternalDataProvider> { dest };

                destpicker.ValueLabels = values.Select(v => v.Name).ToList();
                destpicker.Values = values;

                _lastChoice = lastchoice;

                // Find returns null when no name matches, for example on the first opening, when
                // _lastChoice is still null.
                destpicker.SetSelectedItem(destpicker.Values.Find(d => d.Name == _lastChoice));//use last value as option

                destpicker.SetLabel(DbHelper.CountRecords(EnumsConsts.eDatatypes.Datatype_Devices, values.Count));

                string message = values.Count == 0 ? string.Format(AppResources.SendNoDeviceFound, DbHelper.DatatypesToString(selection.Datatype)) : "";

                // The NetDrop worker status is appended whenever its worker is inactive, even when
                // providers were found.
                if (!QvxApp.NetDropManager.WorkerActive)
                    message = message + Environment.NewLine + Environment.NewLine + QvxApp.NetDropManager.WorkerStatus;

                progress.ReportProgress(message, eReportStatus.Waiting);
                }
                catch (Exception ex)
                {
                    progress.ReportProgress(HelperX.CreateExeptionMessage(ex), eReportStatus.CriticalError);
                }

                // Runs after both success and failure, so refresh is always usable again.
                btnRefresh.Enabled = true;
            });

            filldestpicker(false);

            btnRefresh.Click += (s, e) => filldestpicker(true);

            var destrow = StandardLayouts.CenterVertical(new object[]
            {
                destpicker,
                btnRefresh
            });

            btnSend.Click += async (s, e) =>
                {
                    if (selection.SentOk)
                    {
                        // Answering no leaves SentOk and the progress display unchanged.
                        if (!Helper.MessageBoxShowYesNo(AppResources.DataWasSentAlready + Wj.SJ0.Q903(1692) + AppResources.QuestionSendAgain, null, MessageBoxDefaultButton.OK))
                        {
                            return;
                        }
                    }

                    progress.ReportProgress(Wj.SJ0.Q903(192686), eReportStatus.Busy);

                    btnSend.Enabled = false;

                    // The send runs off the UI thread; a failure is reported from inside and
                    // yields false, so SentOk stays false and aftersendaction is not called.
                    bool sent = await Task.Run(async () =>
                    {
                        try
                        {
                            await QvxApp.DatabaseFactory.Send(selection, dest);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            progress.ReportProgress(HelperX.CreateExeptionMessage(ex), eReportStatus.CriticalError);
                            return false;
                        }
                    });

                    // Re-enabled whatever the outcome, so the user can retry.
                    btnSend.Enabled = true;

                    if (sent)
                    {
                        selection.SentOk = true;
                        progress.ReportProgress(AppResources.TextSuccess, eReportStatus.Waiting);

                        aftersendaction?.Invoke();
                    }
                };

            var sendrow = StandardLayouts.GenericForm(new object[]
            {
                StandardLayouts.HorizontalTight(btnSend),
                progress
            });

            var panel = StandardLayouts.GenericForm(new object[]
            {
                destrow,
                destoptionspanel,
                sendrow,
                null,
                new Padding(6),
                new Size(6, 6)
            });

            // Fixed 550 by 450 size; the title appends the send text and the message includes the
            // selection's text.
            var dialog = new DialogEx(Wj.SJ0.Q903(188384) + AppResources.TextSend, string.Format(Wj.SJ0.Q903(188412), selection.ToString()), panel, Wj.SJ0.Q903(188436), null, true, true, true) { Size = new Size(550, 450) };
            dialog.OnlyCloseButton();

            await dialog.ShowModalAsync();
        }
    }
}

/*
 * Runs account operations from UI buttons. Each Execute method reports a starting status to a
 * progress control, awaits an AccountManager call, then calls wWl.x5c. On an exception it shows
 * the error, reports a failure status and passes false to HNz. SetBusyOnUiThread hands a busy flag
 * to the UI thread through an ez object.
 */
using System;
using LanraVia;
using LanraVia.User;
using BelviVo;
using BelviVo.UI;
using BelviVo.Settings;
using static LanraVia.HelperX;
using Eto.Forms;

namespace Wj
{
    public partial class YFl : Eto.Forms.Panel
    {
        private sealed partial class ez
        {
            /// <summary>
            /// Holds the values that the callback invoked on the UI thread reads.
            /// </summary>
            public bool Busy;
            public YFl.ey Owner;
        }

        private sealed partial class ey
        {
            internal void SetBusyOnUiThread(bool busy)
            {
                // The flag and owner are stored on a separate object so the callback can reach
                // them after this method has returned.
                YFl.ez state = new YFl.ez();
                state.Owner = this;
                state.Busy = busy;
                Eto.Forms.Application.Instance.Invoke(new System.Action(state.wWQ));
            }

            internal void SetBusy(bool busy)
            {
                HNz.Invoke(busy);
            }

            /// <summary>
            /// Because this is async void, callers cannot await it or see its errors, so the catch
            /// below is the only place failures are handled.
            /// </summary>
            internal async void ExecuteWithMessageBox()
            {
                try
                {
                    qNe.ReportProgress.Invoke("", (LanraVia.eReportStatus) 1, 0);
                    await BelviVo.QvxApp.AccountManager.sb5();
                    // Reached only if the awaited call completes without throwing.
                    wWl.x5c();
                    qNe.ReportProgress.Invoke(SJ0.Q903(13184), (LanraVia.eReportStatus) 2, 0);
                }
                catch (System.Exception ex)
                {
                    BelviVo.Helper.Message(ex.Message, Eto.Forms.MessageBoxType.Warning);
                    qNe.ReportProgress.Invoke(SJ0.Q903(145106), (LanraVia.eReportStatus) 5, 0);
                    // Runs only on failure; the success path does not call HNz.
                    HNz.Invoke(false);
                }
            }

            internal async void ExecuteWithBugReport()
            {
                try
                {
                    zW7.ReportProgress.Invoke("", (LanraVia.eReportStatus) 1, 0);
                    await BelviVo.QvxApp.AccountManager.lbK();
                    wWl.x5c();
                    zW7.ReportProgress.Invoke(SJ0.Q903(13184), (LanraVia.eReportStatus) 2, 0);
                }
                catch (System.Exception ex)
                {
                    // The bug report is sent only when the setting allows it, and before the error
                    // dialog is shown.
                    if (BelviVo.QvxApp.Settings.General.SendBugReports)
                    {
                        BugReport.SendBugReport(LanraVia.HelperX.CreateExeptionMessage(ex, true, null), SJ0.Q903(191332), true);
                    }

                    BelviVo.Helper.ShowErrorMessage(ex, false, null);
                    zW7.ReportProgress.Invoke(SJ0.Q903(145106), (LanraVia.eReportStatus) 5, 0);
                    HNz.Invoke(false);
                }
            }

            internal async void ExecuteQuietly()
            {
                try
                {
                    ((BelviVo.UI.ButtonWithProgress) YFl.activateButton).ReportProgress.Invoke("", (LanraVia.eReportStatus) 1, 0);
                    await BelviVo.QvxApp.AccountManager.VbF();
                    // Unlike the other two methods, no completion status is reported on success.
                    wWl.x5c();
                }
                catch (System.Exception ex)
                {
                    BelviVo.Helper.ShowErrorMessage(ex, false, null);
                    ((BelviVo.UI.ButtonWithProgress) YFl.activateButton).ReportProgress.Invoke(SJ0.Q903(145106), (LanraVia.eReportStatus) 5, 0);
                    HNz.Invoke(false);
                }
            }
        }
    }
}

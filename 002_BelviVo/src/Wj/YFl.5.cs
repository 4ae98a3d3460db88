/*
 * Runs an asynchronous routine that keeps at most one account-management dialog, stored in the
 * shared static YFl.M5w. On first entry it clears YFl.M5B and calls Tbi on the account manager. It
 * then either focuses the existing dialog or builds a new DialogEx around a fresh YFl panel and
 * awaits its modal display. Progress is tracked in bwr: 0 means suspended on the modal await, -1
 * means running and -2 means finished. bws completes the task with a result or with the caught
 * exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wj
{
    public partial class YFl : Eto.Forms.Panel
    {
        private partial struct fg : IAsyncStateMachine
        {
            void IAsyncStateMachine.MoveNext()
            {
                int num = bwr;
                try
                {
                    TaskAwaiter awaiter;
                    // On resumption after the modal dialog ends, the saved awaiter is restored and
                    // its field reset to default.
                    if (num == 0)
                    {
                        awaiter = bwt;
                        bwt = default(TaskAwaiter);
                        num = (bwr = -1);
                    }
                    else
                    {
                        YFl.M5B = false;
                        BelviVo.QvxApp.AccountManager.Tbi();
                        // A dialog already held in M5w is brought forward instead of a second one
                        // being opened.
                        if (YFl.M5w != null)
                        {
                            YFl.M5w.Focus();
                            bwr = -2;
                            bws.SetResult();
                            return;
                        }

                        YFl form = new YFl();
                        string version = SJ0.Q903(8966) + LanraVia.HelperX.GetAssemblyVersion(Assembly.GetExecutingAssembly());
                        string arg = LanraVia.Localization.AppResources.TextAccount + version;
                        string body = string.Format(LanraVia.Localization.AppResources.AccountManage, ((g77)(object)BelviVo.QvxApp.OemConfig).ShopName);
                        YFl.M5w = new BelviVo.UI.DialogEx(arg, body, form, SJ0.Q903(174322));
                        YFl.M5w.SetExtraLink(string.Format(LanraVia.Localization.AppResources.TextVisitQvShop, ((g77)(object)BelviVo.QvxApp.OemConfig).ShopName), ((g77)(object)BelviVo.QvxApp.OemConfig).q1hR(null));
                        // The width comes from the static C54 and the height is fixed at 600.
                        YFl.M5w.Size = new Eto.Drawing.Size(YFl.C54, 600);
                        YFl.M5w.Resizable = true;
                        YFl.M5w.OnlyCloseButton();
                        YFl.M5w.AbortButton.Text = LanraVia.Localization.AppResources.CloseButton;
                        YFl.M5w.Closed += new EventHandler<EventArgs>(YFl.T5y);
                        YFl.M5w.Closing += new EventHandler<CancelEventArgs>(YFl.ConfirmDataLoss);

                        awaiter = ((Task)YFl.M5w.ShowModalAsync()).GetAwaiter();
                        // While the modal is still open, state 0 and the awaiter are recorded and
                        // the method returns. MoveNext is called again when the modal completes.
                        if (!awaiter.IsCompleted)
                        {
                            num = (bwr = 0);
                            bwt = awaiter;
                            bws.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    // Any exception, including one rethrown by GetResult, faults the task instead
                    // of propagating.
                    bwr = -2;
                    bws.SetException(exception);
                    return;
                }
                bwr = -2;
                bws.SetResult();
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                bws.SetStateMachine(stateMachine);
            }
        }
    }
}

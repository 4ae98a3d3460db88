using System;
using System.Threading.Tasks;
namespace Wj
{
    public partial class HFA
    {
        /// <summary>
        /// Runs at most once per instance: Abe blocks re-entry while a run is in flight, HbW blocks
        /// it after the preparation step has succeeded.
        /// </summary>
        private async void sbr()
        {
            if (this.HbW || this.Abe || HjB.klF())
            {
                return;
            }
            try
            {
                this.Abe = true;
                await this.sb5();
                // Set before connecting, so a failed connect is not retried by a later call.
                this.HbW = true;
                if (this.sbR())
                {
                    await (Task)P7B.qKi(this.jbM().DeviceId, true);
                    // w57 is static, so the one-time setup runs once per process, not per
                    // instance.
                    bool flag2 = !HFA.w57;
                    if (flag2)
                    {
                        HFA.w57 = true;
                        YFl.InvokeOnApplication();
                    }
                }
                else
                {
                    await (Task)P7B.qKi(this.jbM().DeviceId, false);
                }
            }
            catch (Exception ex)
            {
                // Failures whose message matches the no-internet text are swallowed without
                // logging.
                bool flag5 = ex.Message != LanraVia.Localization.AppResources.TextNoInternet;
                if (flag5)
                {
                    BelviVo.QvxApp.Diagnose.AddEvent(SJ0.Q903(173626), (LanraVia.Diagnose.EventType)4, ex.Message, false);
                }
            }
            finally
            {
                // Cleared on every exit so a failed preparation can be attempted again.
                this.Abe = false;
            }
        }
    }
}

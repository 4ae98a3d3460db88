/*
 * Submits serial pairs through the account manager from two click handlers, one for the whole RWt
 * list and one for a single pair typed into two fields. Each handler reports begin, completion or
 * error on its own progress control, calls x5c after success and shows the returned text.
 * RefreshState enables list sending only for a verified account with entries.
 */
using mgcp;
using LanraVia;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Localization;

namespace Wj
{
    public partial class YFl : Panel
    {
		private async void OnSendListClick(object sender, EventArgs e)
		{
			try
			{
				this.FWM.ReportProgress("", eReportStatus.Begin, 0);
				// Each RWt entry is converted by ew.bwb.bwl into a pair, and all pairs go out in
				// one request.
				string result = await ((HFA)BelviVo.QvxApp.AccountManager).SubmitSerialsAsync((from f in this.RWt
						select ew.bwb.bwl(f)).ToList<Tuple<string, string>>());
				this.x5c();
				this.FWM.ReportProgress("", eReportStatus.Completed, 0);
				this.PWf.Text = result;
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
				this.FWM.ReportProgress(SJ0.Q903(145106), eReportStatus.Error, 0);
			}
		}

		internal void RefreshStateOnUiThread()
		{
			// Runs RefreshState on the UI thread, so callers on other threads can use this.
			Application.Instance.Invoke(new Action(this.RefreshState));
		}

		internal void RefreshState()
		{
			this.FWM.Enabled = (this.RWt != null && this.RWt.Count > 0 && ((HFA)BelviVo.QvxApp.AccountManager).jbM().Verified);
			// An unverified account sees the verification hint here, while a verified one gets the
			// label cleared.
			this.PWf.Text = (((HFA)BelviVo.QvxApp.AccountManager).jbM().Verified ? "" : AppResources.AccountVerifyHint1);
		}

		private async void OnSendSingleClick(object sender, EventArgs e)
		{
			try
			{
				this.OWa.ReportProgress("", eReportStatus.Begin, 0);
				// The single request is built from FWI and nWc, in that order.
				string result = await ((HFA)BelviVo.QvxApp.AccountManager).SubmitSerialsAsync(new List<Tuple<string, string>>
				{
					new Tuple<string, string>(this.FWI.Text, this.nWc.Text)
				});
				this.x5c();
				this.OWa.ReportProgress("", eReportStatus.Completed, 0);
				this.KWZ.Text = result;
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
				this.OWa.ReportProgress(SJ0.Q903(145106), eReportStatus.Error, 0);
			}
		}
    }
}

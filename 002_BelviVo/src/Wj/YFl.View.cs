/*
 * Confirms with the user, then deactivates modules on this device or on all devices, and keeps a
 * details tab's verify button and hint in step with the name and address inputs. Both deactivation
 * handlers drive the shared deactivateButton through progress, success or error states and call
 * x5c only after the account call succeeds. Text edits and the end of a busy period all lead to
 * SetDetailsTabState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using BelviVo;
using BelviVo.UI;
using LanraVia.Localization;
using LanraVia;
namespace Wj
{
	public partial class YFl:Panel
	{
		LabelTextbox nameTextbox;
		LabelTextbox addressTextbox;

		Label nameLabel;
		Label hintLabel;

		ButtonWithProgress deactivateButton, verifyButton;

		private async void OnDeactivateThisDevice(object s, EventArgs e)
		{
			if (!Helper.MessageBoxShowOkCancel(AppResources.LicDeactivateAllThisDevice, null, MessageBoxDefaultButton.Cancel))
				return;

			try
			{
				deactivateButton.ReportProgress("", eReportStatus.Progress, 0);

				HFA accountManager = QvxApp.AccountManager;
				// Only modules whose CanSwitchOn is true are passed on, and an empty list still
				// goes to zbQ.
				List<Uc> modules = accountManager.jbM().Modules.Where(mod => mod.CanSwitchOn).ToList();
				await accountManager.zbQ(modules);

				x5c();
				deactivateButton.ReportProgress("", eReportStatus.Success, 0);
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
				// The error text is the enum's name joined directly to the localized message.
				deactivateButton.ReportProgress(eReportStatus.Error + AppResources.ErrorUnknown, eReportStatus.Error, 0);
			}
		}

		private async void OnDeactivateAllDevices(object s, EventArgs e)
		{
			if (Helper.MessageBoxShowOkCancel(AppResources.LicDeactivateAllDevices, null, MessageBoxDefaultButton.Cancel))
			{
				try
				{
					deactivateButton.ReportProgress("", eReportStatus.Progress, 0);

					await QvxApp.AccountManager.Ubl();

					x5c();
					deactivateButton.ReportProgress("", eReportStatus.Success, 0);
				}
				catch (Exception ex)
				{
					Helper.ShowErrorMessage(ex, false, null);
					deactivateButton.ReportProgress(eReportStatus.Error + AppResources.ErrorUnknown, eReportStatus.Error, 0);
				}
			}
		}

		private void SetDetailsTabState()
		{
			try
			{
				// Runs the update through Application.Instance.Invoke, and any exception is
				// ignored, leaving the tab as it was.
				Application.Instance.Invoke(ApplyDetailsTabState);
			}
			catch (Exception)
			{
			}
		}

		private void ApplyDetailsTabState()
		{
			string name = jjF.C9u(nameTextbox.Text);
			nameLabel.Text = name;

			// Verify stays disabled unless the account is verified, the converted name is
			// non-empty and hR.KM accepts the address.
			verifyButton.Enabled = QvxApp.AccountManager.jbM().Verified && !string.IsNullOrEmpty(name) && hR.KM(addressTextbox.Text);
			hintLabel.Text = QvxApp.AccountManager.jbM().Verified ? "" : AppResources.AccountVerifyHint1;
		}

		private void OnNameTextChanged(TextControl s) => SetDetailsTabState();

		private void OnAddressTextChanged(TextControl s) => SetDetailsTabState();

		private void OnBusyChanged(bool busy)
		{
			// Refreshes only when busy turns false.
			if (!busy)
				SetDetailsTabState();
		}
	}
}

/*
 * Builds a panel of account controls: a deactivate-all button, a login button, a menu button
 * offering deactivation of this context or of all accounts, and an account label. Each click
 * handler disables its buttons, awaits an AccountManager call, logs any failure silently and
 * reports it on the button, then re-enables. A background loop polls App.UI.Activate every 300 ms
 * and refreshes visibility, enabled state and the label on the UI thread until Activate becomes
 * null.
 */
using System;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Messaging;
using BelviVo.UI;

namespace Wj {
	public partial class YFl : Panel {
		PixelLayout layout;

		/// <summary>
		/// Static, so it is shared by every YFl instance and reassigned by each constructor call.
		/// </summary>
		static ButtonWithProgress btnDeactivate;
		ButtonWithProgress btnLogin, btnMenu;
		Label labAccount;

		public YFl() {
			this.layout = new PixelLayout();

			btnDeactivate = new ButtonWithProgress() { Text = AppResources.LicDeactivateMenuAll, Visible = false };
			btnDeactivate.Click += async (a, b) => {
				// Both buttons are disabled so login and deactivation cannot overlap; the catch
				// swallows errors, so re-enabling after it always runs.
				this.btnLogin.Enabled = btnDeactivate.Enabled = false;

				try {
					await QvxApp.AccountManager.DeactivateAccount(null, true);
				} catch (Exception ex) {
					Helper.SilentError(ex);

					btnDeactivate.ReportProgress(AppResources.ActivateFailed, LanraVia.eReportStatus.Error, 0);
				} finally {
				}
				this.btnLogin.Enabled = btnDeactivate.Enabled = true;
			};

			this.btnLogin = new ButtonWithProgress();
			this.btnLogin.Click += async (a, b) => {
				this.btnLogin.Enabled = btnDeactivate.Enabled = false;

				try {
					await QvxApp.AccountManager.Login(null, true);
				} catch (Exception ex) {
					Helper.SilentError(ex);

					this.btnLogin.ReportProgress(AppResources.ActivateFailed, LanraVia.eReportStatus.Error, 0);
				} finally {
				}
				this.btnLogin.Enabled = btnDeactivate.Enabled = true;
			};

			this.labAccount = new Label();

			{
				this.btnMenu = new ButtonWithProgress();

				// Shows Wait, deactivates the given module with the given flag, refreshes the
				// accounts, then restores the normal State display; failures become an error
				// report.
				Action<Uc, bool> setActivation = async (module, activate) => {
					try {
						this.btnMenu.ReportProgress("", LanraVia.eReportStatus.Wait, 0);
						await QvxApp.AccountManager.DeactivateAccount(module, activate);
						this.RefreshAccounts();
						this.btnMenu.ReportProgress("", LanraVia.eReportStatus.State, 0);
					} catch (Exception ex) {
						Helper.SilentError(ex);

						this.btnMenu.ReportProgress(AppResources.ActivateFailed, LanraVia.eReportStatus.Error, 0);
					}
				};

				// The menu and its item handlers are built anew on every click.
				this.btnMenu.Click += async (sender, args) => {
					var menu = new ButtonMenuItem {
						Text = AppResources.LicDeactivateMenuThis
					};
					menu.Click += async (a, b) => {
						this.btnMenu.Enabled = false;

						try {
							await QvxApp.AccountManager.DeactivateAccount(this.ActivateContext, true);
						} catch (Exception ex) {
							Helper.SilentError(ex);

							this.btnMenu.ReportProgress(AppResources.ActivateFailed, LanraVia.eReportStatus.Error, 0);
						} finally {
						}
						this.btnMenu.Enabled = true;
					};

					var menu2 = new ButtonMenuItem {
						Text = AppResources.LicDeactivateMenuAll
					};
					menu2.Click += async (a, b) => {
						this.btnMenu.Enabled = false;

						try {
							var count = QvxApp.AccountManager.GetAccountCount();
							// With 3 accounts the wait text is ActivateCountWaiting formatted with
							// 3; with none it is empty.
							this.btnMenu.ReportProgress(count == 0 ? "" : string.Format(AppResources.ActivateCountWaiting, count), LanraVia.eReportStatus.Wait, 0);
							var result = await QvxApp.AccountManager.DeactivateAccount(null, true);
							this.btnMenu.ReportProgress("", LanraVia.eReportStatus.State, 0);
						} catch (Exception ex) {
							Helper.SilentError(ex);

							this.btnMenu.ReportProgress(AppResources.ActivateFailed, LanraVia.eReportStatus.Error, 0);
						} finally {
						}
						this.btnMenu.Enabled = true;
					};

					var contextMenu = new ContextMenuEx {
						Items = {
							menu,
							menu2,
						}
					};
					contextMenu.Show(this.btnMenu);
				};
			}



			QvxTask.Start(() => {
				while (true) {
					// InProgress is read here on the worker thread and captured for the UI
					// callback below.
					var m = App.UI.Activate;
					if (m == null)
						break;
					var inProgress = m.InProgress;

					Application.Instance.Invoke(() => {
						var count = QvxApp.AccountManager.GetAccountCount();
						btnDeactivate.Visible = count > 0;
						btnDeactivate.Enabled = !inProgress;
						if (!inProgress)
							btnDeactivate.ReportProgress(count == 0 ? "" : string.Format(AppResources.ActivateCountWaiting, count), LanraVia.eReportStatus.State, 0);

						// Uses non-short-circuit &, so GetAuthentification is called even while an
						// activation is in progress.
						this.btnMenu.Enabled = !inProgress & QvxApp.AccountManager.GetAuthentification().IsOk;
						this.btnLogin.Visible = QvxApp.OemConfig.AllowDemo && QvxApp.ActualVersion is Fjo;
						this.btnLogin.Enabled = !inProgress;

						this.labAccount.Text = QvxApp.AccountManager.GetAccountName();
					});

					Lib.Delay(300);
				}
			});
		}

	}
}

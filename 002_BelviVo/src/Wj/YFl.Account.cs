using System;
using System.Collections.Generic;
using System.IO;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using LanraVia.User;
using BelviVo;
using BelviVo.UI;
using BelviVo.Settings;

namespace Wj
{
    /// <summary>
    /// The account, licence-import and OTA handlers of the panel and the small helpers its pages
    /// call; every licence decision is the account manager's (HFA).
    /// </summary>
    public partial class YFl : Panel
    {
        private ButtonWithProgress FWM;
        private ButtonWithProgress OWa;
        private Label PWf;
        private Label KWZ;
        private TextBox FWI;
        private TextBox nWc;
        private List<Tuple<string, string>> RWt;

        #region Helpers
        private static object lub() => QvxApp.OemConfig;

        private static object zhm() => QvxApp.Settings;

        private static bool Xha(GeneralSettings general) => general.AutomaticCheckForNewModules;

        private static bool huL(object oem) => ((g77)oem).ShowControlsNotAllowed;

        /// <summary>
        /// Without a program licence the panel shows the instructions instead of the import tabs.
        /// </summary>
        private static bool Buw() => !((HFA)QvxApp.AccountManager).HasQvxLicense();

        private static string ouD(object oem) => string.Format(AppResources.AccountManage, ((g77)oem).ShopName);

        private static string quI(object oem, string target) => (string)((g77)oem).q1hR(target);

        private static string ju9() => ((g77)lub()).AppName;

        private static Authentification Gu7(object accountManager) => ((HFA)accountManager).Ybv();

        private static Authentification quZ(object accountManager) => ((HFA)accountManager).Ybv();

        private static Authentification Xux(object accountManager) => ((HFA)accountManager).GetSecondaryAuthentication();

        private static string kuO(object authentification) => ((Authentification)authentification).MachineName;

        private static void Yu0(object authentification, string name) => ((Authentification)authentification).MachineName = name;

        private static string ku5() => Environment.MachineName;

        private static bool luS(string text) => string.IsNullOrEmpty(text);

        private static bool khB(object accountManager) => ((HFA)accountManager).HasQvxLicense();

        private static void Kuk(object accountManager) => ((HFA)accountManager).Save();

        private static void IuE(object accountManager) => ((HFA)accountManager).RefreshLicenseInfo();

        private static int bu8(object accountManager) => ((HFA)accountManager).lbX();

        private static string Nh2(object accountManager) => ((HFA)accountManager).Ybv().Email;

        private static bool xuv(Jj3 account) => account.Verified;

        private static void Quj(object authentification) => ((HFA)QvxApp.AccountManager).Save();

        private static void Pur(object accountManager, HFA.PbC handler) => ((HFA)accountManager).OnVerifying += handler;

        private static void Shx(Application application, Action action) => application.AsyncInvoke(action);

        private static void dul(Action action) => Application.Instance.AsyncInvoke(action);

        private static void Uuo(Label label, int weight) => label.Font = new Font(label.Font.Family, label.Font.Size, weight >= 600 ? FontStyle.Bold : FontStyle.None);

        private static void XuR(Control control, bool enabled) => control.Enabled = enabled;

        private static void Rud(Control control, bool visible) => control.Visible = visible;

        private static void GuC(LabelTextbox textbox, string hint) => textbox.Placeholder = hint;

        private static void DuN(LabelTextbox textbox, LabelTextbox.ValueChangedDelegate handler) => textbox.OnNewValue += handler;
        #endregion

        /// <summary>
        /// Brings every page in line with the account manager's state, on the UI thread.
        /// </summary>
        private void x5c()
        {
            dul(() =>
            {
                _userChanged?.Invoke(((HFA)QvxApp.AccountManager).mbZ());
                _refreshImport?.Invoke();
                _refreshOta?.Invoke();
            });
        }

        #region Account
        private void AccountValueChanged(object sender, object e)
        {
            MarkCredentialsChanged();
            XuR(_buttonLogin, Gu7(QvxApp.AccountManager).IsOk);
        }

        private void UserChanged(bool loggedIn)
        {
            _labelLogin.Text = loggedIn ? Gu7(QvxApp.AccountManager).Email : "";
            XuR(_buttonLogin, Gu7(QvxApp.AccountManager).IsOk);
            Rud(_buttonLogout, loggedIn);
            Rud(activateButton, loggedIn);
        }

        private void AccountUserChanged(bool busy)
        {
            if (!busy)
            {
                x5c();
            }
        }

        private ey NewAction()
        {
            return new ey { wWl = this, qNe = _buttonLogin, zW7 = _buttonLogout, HNz = busy => dul(() => this.Enabled = !busy) };
        }

        private void LoginClick(object sender, EventArgs e) => NewAction().ExecuteWithMessageBox();

        private void LogoutClick(object sender, EventArgs e) => NewAction().ExecuteWithBugReport();

        private void ActivateClick(object sender, EventArgs e) => NewAction().ExecuteQuietly();

        private static void LinkClick(object sender, EventArgs e) => Helper.OpenUrl(((LinkButton)sender).Text);
        #endregion

        #region Licence from disk
        /// <summary>
        /// Reads an activation code from a file the user picks and hands it to the account
        /// manager to verify.
        /// </summary>
        private async void LicenseFromDiskClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != DialogResult.Ok)
            {
                return;
            }
            try
            {
                _buttonLicenseFromDisk.ReportProgress("", eReportStatus.Begin, 0);
                string result = await ((HFA)QvxApp.AccountManager).VerifyActivationCodeAsync(File.ReadAllText(dialog.FileName).Trim());
                x5c();
                _buttonLicenseFromDisk.ReportProgress(result ?? "", eReportStatus.Completed, 0);
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
                _buttonLicenseFromDisk.ReportProgress(SJ0.Q903(145106), eReportStatus.Error, 0);
            }
        }

        private async void LicenseFileChanged(Uc module, bool activate)
        {
            try
            {
                await ((HFA)QvxApp.AccountManager).LoadModuleAsync(module, activate);
                x5c();
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
            }
        }
        #endregion

        #region Manual import
        private void RefreshImport()
        {
            bool verified = xuv(((HFA)QvxApp.AccountManager).jbM());
            _buttonImport.Enabled = verified && !luS(_editArticleNo.Text) && !luS(_editLicSerial.Text);
            _labelArticleNo.Text = _editArticleNo.Text;
            if (!verified)
            {
                _labelImportStatus.Text = AppResources.AccountVerifyHint1;
            }
        }

        private void ArticleNoChanged(TextControl sender) => RefreshImport();

        private void LicenseSerialChanged(TextControl sender) => RefreshImport();

        private void ImportUserChanged(bool busy)
        {
            if (!busy)
            {
                dul(_refreshImport);
            }
        }

        /// <summary>
        /// Sends the serial number and article number to the account manager and shows its reply.
        /// </summary>
        private async void Import(object sender, EventArgs e)
        {
            try
            {
                _buttonImport.ReportProgress("", eReportStatus.Begin, 0);
                string result = await ((HFA)QvxApp.AccountManager).SubmitSerialsAsync(new List<Tuple<string, string>>
                {
                    new Tuple<string, string>(_editLicSerial.Text, _editArticleNo.Text)
                });
                x5c();
                _buttonImport.ReportProgress("", eReportStatus.Completed, 0);
                _labelImportStatus.Text = result;
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
                _buttonImport.ReportProgress(SJ0.Q903(145106), eReportStatus.Error, 0);
            }
        }
        #endregion

        #region OTA
        private void RefreshOta()
        {
            _buttonOtaImport.Enabled = _otaPending != null;
            _labelOtaStatus.Text = _otaPending as string ?? "";
        }

        private void OtaUserChanged(bool busy)
        {
            if (!busy)
            {
                dul(_refreshOta);
            }
        }

        /// <summary>
        /// Fetches the module list over the air; the reply waits for the import button.
        /// </summary>
        private async void OtaClick(object sender, EventArgs e)
        {
            try
            {
                _buttonOta.ReportProgress("", eReportStatus.Begin, 0);
                await ((HFA)QvxApp.AccountManager).RefreshModulesAsync();
                _otaPending = ((HFA)QvxApp.AccountManager).GetText();
                _buttonOta.ReportProgress("", eReportStatus.Completed, 0);
                dul(_refreshOta);
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
                _buttonOta.ReportProgress(SJ0.Q903(145106), eReportStatus.Error, 0);
            }
        }

        private async void OtaImportClick(object sender, EventArgs e)
        {
            try
            {
                _buttonOtaImport.ReportProgress("", eReportStatus.Begin, 0);
                await ((HFA)QvxApp.AccountManager).UpdateModulesAsync(((HFA)QvxApp.AccountManager).jbM().Modules);
                _otaPending = null;
                x5c();
                _buttonOtaImport.ReportProgress("", eReportStatus.Completed, 0);
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
                _buttonOtaImport.ReportProgress(SJ0.Q903(145106), eReportStatus.Error, 0);
            }
        }
        #endregion
    }
}

/*
 * Builds a settings panel whose tab control always holds an account page and a licence-from-disk
 * page, plus either one instructions page or three further pages, depending on huL(lub()) and
 * Buw(). Each page's content is built by a factory method handed to LazyTabPage.H83. Those
 * factories create the controls, store them in instance fields and register callbacks with
 * QvxApp.AccountManager through Pur. Static helpers ask yes/no questions and open a URL when the
 * user agrees. The static credentialsChanged flag links service-account edits to
 * AccountPageClosed, which acts on it when the page closes.
 */
using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using QvxUserShared.User;

namespace Wj
{
	public partial class YFl : Panel
	{
        /// <summary>
        /// Static, so it is shared by every instance. Set only through MarkCredentialsChanged, and
        /// read in AccountPageClosed to decide whether Kuk runs.
        /// </summary>
        private static bool credentialsChanged;
        /// <summary>
        /// Cleared to null at the end of AccountPageClosed.
        /// </summary>
        private static object pendingState;
        /// <summary>
        /// Static, so each call of CreateAccountContent replaces the button held here, even from
        /// another instance.
        /// </summary>
        private static ButtonWithProgress activateButton;
        /// <summary>
        /// Weights handed to Uuo when styling labels. labelFontWeight is the one used throughout
        /// the shown builders.
        /// </summary>
        private static int titleFontWeight = 700;
        private static int labelFontWeight = 600;
        /// <summary>
        /// Holds the last article count that triggered a prompt in NotifyNewArticles, so an
        /// unchanged count does not ask again. For example, a count of 3 after a stored 3 returns
        /// early, while 4 prompts and stores 4. Counts of zero or less are never stored.
        /// </summary>
        private static int lastNewArticleCount = 0;

        private ButtonWithProgress _buttonLogin;
        private Label _labelLogin;
        private ButtonWithProgress _buttonLogout;
        private Action<bool> _userChanged;

        private ButtonWithProgress _buttonLicenseFromDisk;

        private LabelTextbox _editArticleNo;
        private Label _labelArticleNo;
        private LabelTextbox _editLicSerial;
        private ButtonWithProgress _buttonImport;
        private Label _labelImportStatus;
        private Action _refreshImport;

        private Label _labelOtaStatus;
        private Label _labelOtaInfo;
        private object _otaPending;
        private ButtonWithProgress _buttonOtaImport;
        private ButtonWithProgress _buttonOta;
        private Action _refreshOta;

        /// <summary>
        /// Pages are added in a fixed order: account, then licence from disk, then either the
        /// instructions page alone or manual import, OTA and service account.
        /// </summary>
        public YFl()
		{
            var tc = new LazyTabControl();
            tc.BackgroundColor = SystemColors.Control;
            tc.Pages.Add(AccountPage());
            tc.Pages.Add(LicenseFromDiskPage());
            if (huL(lub()))
            {
                if (Buw())
                {
                    tc.Pages.Add(InstructionsPage());
                }
                else
                {
                    tc.Pages.Add(ManualImportPage());
                    tc.Pages.Add(OtaPage());
                    tc.Pages.Add(ServiceAccountPage());
                }
            }

            // Index 0 is always the account page, since it is added first whichever branch runs.
            tc.SelectedIndex = 0;
			this.Content = tc;
            this.Padding = 6;
        }

        private LazyTabPage AccountPage()
        {
            // Of the shown page factories, the third argument of H83 is false only for the
            // licence-from-disk page.
            return LazyTabPage.H83(CreateAccountContent, (string)puK(), true);
        }

        private LazyTabPage LicenseFromDiskPage()
        {
            return LazyTabPage.H83(CreateLicenseFromDiskContent, (string)Yuh(), false);
        }

        private LazyTabPage ManualImportPage()
        {
            return LazyTabPage.H83(CreateManualImportContent, AppResources.AccountManualImport, true);
        }

        private LazyTabPage OtaPage()
        {
            return LazyTabPage.H83(CreateOtaContent, (string)chM(9192), true);
        }

        private LazyTabPage ServiceAccountPage()
        {
            return LazyTabPage.H83(CreateServiceAccountContent, SJ0.Q903(9216), true);
        }

        private LazyTabPage InstructionsPage()
        {
            return LazyTabPage.H83(f5g, SJ0.Q903(9240), true);
        }

        public static void InvokeOnApplication()
        {
            // Hands Application.Instance and ApplicationCallback to Shx.
            Shx(Application.Instance, new Action(ApplicationCallback));
        }

        private void MarkCredentialsChanged()
        {
            credentialsChanged = true;
        }

        /// <summary>
        /// The format string joins four pieces and gets four arguments. The fourth is empty when
        /// kind is Qjd.Navi and the kind's name otherwise. On Yes, the URL is the chM(9080)-derived
        /// prefix with name appended.
        /// </summary>
        internal static void AskToOpenModuleInfo(object name, object detail, ModuleUsageAllowed usage, Qjd kind = Qjd.Navi)
        {
            var text = string.Format(string.Concat((string)Xh4(), (string)chM(9020), (string)Xh3(), SJ0.Q903(9050)),
                new object[] { name, detail, usage.ToString(), kind == Qjd.Navi ? "" : kind.ToString() });
            if (Helper.MessageBoxShowYesNo(text, null, MessageBoxDefaultButton.OK))
            {
                Helper.OpenUrl(string.Concat(SJ0.Q903(9080), name));
            }
        }

        /// <summary>
        /// Like AskToOpenModuleInfo but without a usage argument. The format arguments are kind,
        /// name and detail in that order, and kind is passed as is, even for Navi.
        /// </summary>
        internal static void AskToOpenInfo(object name, object detail, Qjd kind = Qjd.Navi)
        {
            var text = string.Format(string.Concat((string)Ahc(), (string)chM(6586), (string)Xh3()), kind, name, detail);
            if (Helper.MessageBoxShowYesNo(text, null, MessageBoxDefaultButton.OK))
            {
                Helper.OpenUrl(string.Concat(chM(9080), name));
            }
        }

        /// <summary>
        /// Returns early unless Xha is true for the General settings. Otherwise it prompts at most
        /// once per distinct positive count, and calls p5A only if the user answers Yes.
        /// </summary>
        internal static void NotifyNewArticles()
        {
            if (!Xha(((BelviVo.Settings.Settings)zhm()).General))
                return;

            int count = QvxApp.AccountManager.lbX();
            if (count <= 0 || count == lastNewArticleCount)
                return;

            lastNewArticleCount = count;
            // A count of exactly 1 uses the singular text. Any other count is formatted into the
            // plural text.
            string message = count == 1
                ? AppResources.AccountThisArticleIsNew
                : string.Format(AppResources.AccountTheseArticlesAreNew, count);

            if (Helper.MessageBoxShowYesNo(string.Format(AppResources.AccountNewArticleNotActivated, message, Nh2(QvxApp.AccountManager)), null, MessageBoxDefaultButton.OK))
            {
                p5A();
            }
        }

        /// <summary>
        /// Acts only when lbX() is above zero, and then casts e to CancelEventArgs. With a zero or
        /// negative count the event is left untouched. The result of khB is not used here.
        /// </summary>
        private static void ConfirmDataLoss(object sender, object e)
        {
            if (((HFA)QvxApp.AccountManager).lbX() > 0)
            {
                khB(QvxApp.AccountManager);
                var txt = string.Format((string)ahz(), bu8(QvxApp.AccountManager), ju9());
                ((CancelEventArgs)e).Cancel = !Helper.MessageBoxShowOkCancel(txt, null, MessageBoxDefaultButton.OK);
            }
        }

        /// <summary>
        /// The steps run in order. Kuk runs only if credentials were marked changed. Then, if khB
        /// returns false, the user is offered a URL built from lub() and chM(9168). Finally IuE
        /// runs and pendingState is reset.
        /// </summary>
        private static void AccountPageClosed(object sender, object e)
        {
            if (credentialsChanged)
            {
                Kuk(QvxApp.AccountManager);
            }

            if (!khB(QvxApp.AccountManager))
            {
                string target = (string)chM(9168);
                if (Helper.MessageBoxShowYesNo(string.Format((string)euQ(), ((g77)lub()).AppName, ((g77)lub()).ShopName), null, MessageBoxDefaultButton.OK))
                {
                    Helper.OpenUrl(quI(lub(), target));
                }
            }

            IuE(QvxApp.AccountManager);
            pendingState = null;
        }

        #region Account
        private Control CreateAccountContent()
        {
            int labelWidth = 100;
            int textboxWidth = 200;
            int buttonWidth = 170;

            Action<object, object> valueChanged = AccountValueChanged;
            // Both fields below bind to this object by the property names "Email" and "Password".
            // The true flag marks only the password field.
            var auth = (LanraVia.User.Authentification)Gu7(QvxApp.AccountManager);

            var accountField = new NumericSettingControl<string>(AppResources.TextLoginEmail, auth, "Email", 0, labelWidth, textboxWidth, false){
                ValueChangedAction = valueChanged
            };

            var passwordField = new NumericSettingControl<string>((string)GuJ(), auth, "Password", 0, labelWidth, textboxWidth, true){
                ValueChangedAction = valueChanged
            };

            Label txtBd = new Label();
            txtBd.Text = (string)ouD(QvxApp.OemConfig);
            Uuo(txtBd, labelFontWeight);

            _labelLogin = new Label();
            Uuo(_labelLogin, labelFontWeight);

            // kuO(quZ(...)) is read here and again when the device-name box is built. Yu0 runs
            // between the two reads, so the box shows the value after any update.
            if (luS(kuO(quZ(QvxApp.AccountManager))))
            {
                Yu0(quZ(QvxApp.AccountManager), ku5());
            }

            var txtDisplayName = new LabelTextbox(AppResources.TextDeviceName, (string)kuO(quZ(QvxApp.AccountManager)), labelWidth, textboxWidth, false, false, "");

            _buttonLogin = new ButtonWithProgress((string)Oup(), buttonWidth, true, false);
            // The login button's state follows the IsOk value of the authentication object at
            // build time.
            XuR(_buttonLogin, ((LanraVia.User.Authentification)Gu7(QvxApp.AccountManager)).IsOk);
            _buttonLogin.Click += LoginClick;

            _buttonLogout = new ButtonWithProgress((string)KuF(), buttonWidth, true, false);
            // The logout and activate buttons are both passed false here. They are changed later
            // by the callbacks.
            Rud(_buttonLogout, false);
            _buttonLogout.Click += LogoutClick;

            activateButton = new ButtonWithProgress(AppResources.ActivateAppTitle, buttonWidth, true, false);
            Rud(activateButton, false);
            activateButton.Click += ActivateClick;

            // The delegate is stored and also called at once with mbZ(), so the buttons match the
            // current user before any change event arrives.
            _userChanged = UserChanged;
            Pur(QvxApp.AccountManager, new HFA.PbC(AccountUserChanged));
            _userChanged.Invoke(((HFA)QvxApp.AccountManager).mbZ());

            return StandardLayouts.VerticalMargin(new object[] { txtBd, accountField, passwordField,
                _buttonLogin, _labelLogin, txtDisplayName, _buttonLogout, activateButton });
        }
        #endregion

        #region Licence from disk
        private Control CreateLicenseFromDiskContent()
        {
            _buttonLicenseFromDisk = new ButtonWithProgress(string.Concat((string)Uuq(), (string)chM(346)), 0, true, false);
            _buttonLicenseFromDisk.Click += LicenseFromDiskClick;

            Action<Uc, bool> fileChanged = LicenseFileChanged;
            // The button is wrapped in an IFs together with LicenseFileChanged. Update(null) runs
            // once before the wrapper itself becomes the page content.
            IFs watcher = new IFs(_buttonLicenseFromDisk, fileChanged);
            watcher.Update(null);
            return watcher;
        }
        #endregion

        #region Manual import
        private Control CreateManualImportContent()
        {
            Label header = new Label();
            header.Text = (string)PuU();
            header.Wrap = WrapMode.Word;
            Uuo(header, labelFontWeight);

            _labelImportStatus = new Label();
            _labelImportStatus.Text = "";

            _labelArticleNo = new Label();
            _labelArticleNo.Text = "";

            int labelWidth = 80;

            _buttonImport = new ButtonWithProgress((string)SuW(), 0, true, false);

            _editArticleNo = new LabelTextbox(AppResources.ArticleNo, "", labelWidth, 130, false, true, "");
            // Both boxes get a hint through GuC, built from the same Yug() format with a different
            // number and suffix.
            GuC(_editArticleNo, string.Format((string)Yug(), 6, SJ0.Q903(9320)));

            _editLicSerial = new LabelTextbox((string)UuG(), "", labelWidth, 320, false, true, "");
            GuC(_editLicSerial, string.Format((string)Yug(), 35, chM(9336)));

            // Stored in a field before being passed to dul. ImportUserChanged is also registered,
            // so the page refreshes on user changes as well as when first built.
            _refreshImport = RefreshImport;
            DuN(_editArticleNo, new LabelTextbox.ValueChangedDelegate(ArticleNoChanged));
            DuN(_editLicSerial, new LabelTextbox.ValueChangedDelegate(LicenseSerialChanged));

            Pur(QvxApp.AccountManager, new HFA.PbC(ImportUserChanged));
            dul(_refreshImport);

            // The import click handler is attached only after the first refresh has been
            // requested.
            _buttonImport.Click += Import;

            return StandardLayouts.VerticalMargin(new object[] { header,
                StandardLayouts.CenterVertical(new object[] { _editArticleNo, _labelArticleNo }),
                _editLicSerial, _buttonImport, _labelImportStatus });
        }
        #endregion

        #region OTA/licence
        private Control CreateOtaContent()
        {
            Label header = new Label();
            header.Text = (string)EuP();
            header.Wrap = WrapMode.Word;
            Uuo(header, labelFontWeight);

            _labelOtaStatus = new Label();

            _labelOtaInfo = new Label();
            // The info label stays empty when xuv(jbM()) is true, and shows oun() otherwise.
            _labelOtaInfo.Text = xuv(((HFA)QvxApp.AccountManager).jbM()) ? "" : (string)oun();

            // Reset on every build of the OTA page, so nothing from an earlier build carries over.
            _otaPending = null;

            _buttonOtaImport = new ButtonWithProgress(AppResources.AccountImportLic, 150, false, false);
            _buttonOtaImport.Click += OtaImportClick;

            _refreshOta = RefreshOta;
            // Same pattern as the manual-import page: a refresh delegate is stored, OtaUserChanged
            // is registered and dul receives the delegate.
            Pur(QvxApp.AccountManager, new HFA.PbC(OtaUserChanged));
            dul(_refreshOta);

            _buttonOta = new ButtonWithProgress((string)ruf(), 150, true, false);
            _buttonOta.Click += OtaClick;

            return StandardLayouts.VerticalMargin(new object[] { header, new Label(), _buttonOta, _labelOtaStatus,
                new Label(), _buttonOtaImport, _labelOtaInfo });
        }
        #endregion

        #region Service account
        private Control CreateServiceAccountContent()
        {
            Action<object, object> valueChanged = ServiceValueChanged;
            // Same layout as the account fields, with the same widths of 100 and 200, but bound to
            // the object from Xux rather than Gu7.
            var auth = (LanraVia.User.Authentification)Xux(QvxApp.AccountManager);

            var accountField = new NumericSettingControl<string>((string)Pu4(), auth, "Email", 0, 100, 200, false){
                ValueChangedAction = valueChanged
            };

            var passwordField = new NumericSettingControl<string>((string)GuJ(), auth, "Password", 0, 100, 200, true){
                ValueChangedAction = valueChanged
            };

            Label info = new Label();
            // The info text puts a line break between its two parts, and each part ends with
            // QuM().
            info.Text = string.Concat(new string[] { SJ0.Q903(9410), (string)QuM(), Environment.NewLine, (string)Qu3(), (string)QuM() });
            Uuo(info, labelFontWeight);

            LinkButton link = new LinkButton();
            link.Text = string.Concat(QuM(), chM(9466));
            link.Click += LinkClick;

            return StandardLayouts.VerticalMargin(new object[] { info, accountField, passwordField, link });
        }

        /// <summary>
        /// The static flag is marked before Quj runs on the service authentication object.
        /// AccountPageClosed then calls Kuk when the page closes.
        /// </summary>
        private void ServiceValueChanged(object sender, object e)
        {
            MarkCredentialsChanged();
            Quj(Xux(QvxApp.AccountManager));
        }
        #endregion
    }
}

/*
 * Collects an FTP host and port in two labelled textboxes and tests them with a connect button
 * that opens an FtpClient and shows the outcome in a progress control. The result is kept in
 * CheckOk. Edits to either box and each finished connect attempt raise OnNewValue, so a listener
 * can re-read IpPort and CheckOk. IpPort joins the two fields into one "host:port" string and can
 * also split such a string back into them.
 */
using System;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Localization;
using ZensaLix.Cloud;


namespace BelviVo.UI.Xplorer.Dialogs {
    public class FtpConnectionParameter : Panel {
        LabelTextbox textboxIp;
        LabelTextbox textboxPort;

        public delegate void ValueChangedDelegate(FtpConnectionParameter sender);
        public event ValueChangedDelegate OnNewValue;

        /// <summary>
        /// Control is initially not ok.
        /// </summary>
        public FtpConnectionParameter() {
            int pw = 60;
            int pl = 160;

            textboxIp = new LabelTextbox(AppResources.TextIp, "192.168.x.y", pw, pl);
            textboxIp.OnNewValue += Changed;

            textboxPort = new LabelTextbox(AppResources.TextPort, "8888", pw, pl);
            textboxPort.OnNewValue += TextboxPort_TextChanged;

            ReportProgressControl report = new ReportProgressControl(false, false, false);

            Button buttonConnect = new Button();
            buttonConnect.Text = AppResources.TextConnect;
            buttonConnect.Click += async (s, e) => {

                // The address is read from IpPort at click time, so edits made after construction
                // are used.
                report.ReportProgress(AppResources.TextConnecting + " " + IpPort, LanraVia.eReportStatus.Progress);

                FtpClient ftpClient = new FtpClient(IpPort);
                bool ok = await ftpClient.Connect();

                // CheckOk is stored before OnNewValue is raised below, so listeners see the new
                // result.
                CheckOk = ok;
                if (CheckOk) {
                    report.ReportProgress("Connected", LanraVia.eReportStatus.Success);
                } else {
                    report.ReportProgress(ftpClient.StatusText, LanraVia.eReportStatus.Fail);
                }
                // Copying the event to a local keeps a handler removed between the null check and
                // the call from causing a null invocation.
                ValueChangedDelegate del = OnNewValue;
                if (del != null) {
                    del(this);
                }
            };

            this.Content = StandardLayouts.VerticalMargin(
                textboxIp,
                textboxPort,
                new Padding(0),
                StandardLayouts.CenterVertical(
                    buttonConnect,
                    report
                )
            );
        }


        bool checkOk;
        public bool CheckOk {
            get {
                return checkOk;
            }
            private set {
                checkOk = value;
            }
        }


        public string IpPort {
            set {
                string[] v=value.Split(':');
                textboxIp.SetValue(v.FirstOrDefault());
                textboxPort.SetValue(v.LastOrDefault());

            }
            get {
                return textboxIp.Text.Trim() + ":" + textboxPort.Text.Trim();
            }
        }



        void Changed(TextControl s) {
            ValueChangedDelegate del = OnNewValue;
            if (del != null) {
                del(this);
            }
        }

        private void TextboxPort_TextChanged(TextControl s) {
            ValueChangedDelegate del = OnNewValue;
            if (del != null) {
                del(this);
            }
        }



    }
}

using Eto.Forms;
using QvToolbox = global::Qv2ls._Ui.UiToolbox;
using LanraVia.Db;
using Qv2ls;
using static Qv2ls._Ui.UiToolbox;
using Eto.Drawing;
using BelviVo.UI.Xplorer.Dialogs;
using static LanraVia.Load.QvxEndpoint;
using LanraVia.Live.Cloud;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Details panel for a connection; only FTP connections get an editable address/port field.
    /// </summary>
    public class MoreInfoConnection : MoreInfoNone
    {
        FtpConnectionParameter _params;
        Connection _conn;
        bool _isFtp;
        CheckBox _rememberCredentials;
        DetailsControl _details;

        #region GUI managment

        public MoreInfoConnection(DetailsControl details) : base()
        {
            // The connection is taken from the first marked item; Refresh takes it again so
            // SaveChanges works on the connection currently shown.
            this._details = details;
            this._conn = details._selection.MarkFirstItem as Connection;
            this._isFtp = _conn.Cloudprovider == Providers.Ftp;

            TableLayout content = new TableLayout();
            content.Padding = 0;
            content.Spacing = new Size(3,3);

            if (this._isFtp)
            {
                _params = new FtpConnectionParameter();

                // Each change in the field tells the panel that parameters changed, with both
                // flags set.
                _params.OnNewValue += delegate (FtpConnectionParameter s)
                {
                    // New value in the TextBox arrived. Force an update username & password.
                    details.Save(true, true);
                };

                content.Rows.Add(_params);
            }
            
            this.Content = content;
        }
        #endregion

        #region Refresh

        /// <summary>
        /// "Refresh" will be called when the user has selected new item.
        /// 
        /// This function should refresh the visuals to show the
        /// parameters of the (new) selected item.
        /// </summary>
        public override void Refresh()
        {
            this._conn = _details._selection.MarkFirstItem as Connection;
            this._isFtp = _params != null && _conn?.Cloudprovider == Providers.Ftp;
            // Only FTP connections build the parameter field, so this guard is what stops a null
            // field from being touched for other providers.
            if (this._isFtp)
                _params.IpPort = _conn.Source;

        }
        #endregion

        #region SaveChanges

        /// <summary>
        /// SaveChanges will be called before a new file is selected and the DetailsControl wants to store
        /// the settings of the currently selected file.
        /// </summary>
        public override void SaveChanges(ref WhatsChanging whatIsWrritingChanged)
        {

            if(this._isFtp)
            {
                // Copies the edited address back before the selection moves on, so the value typed
                // into the field is kept on the connection that was shown.
                _conn.Source = _params.IpPort;
            }
        }
        #endregion

    }
}

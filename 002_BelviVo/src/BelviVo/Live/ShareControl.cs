using Eto.Forms;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Live
{
    /// <summary>
    /// Sharing the own position: on or off, the id and keys it is shared under, the message and
    /// the interval of the uploads.
    /// </summary>
    public class ShareControl : TableLayout
    {
        public static void EH4()
        {
            var live = QvxApp.Settings.Live;
            var dialog = new DialogEx(AppResources.TextShare, AppResources.TextShare, new ShareControl(live), "");
            dialog.OnlyCloseButton();
            dialog.SetCloseButton();
            dialog.ShowModal();
            live.ClearSharedSettings();
            QvxApp.SaveSettings(false);
            // Starts or stops the uploads as the setting now says.
            QvxApp.LiveManager.SetShareLocation(QvxApp.MyLocationManager.Location);
        }

        public ShareControl(LiveSettings a_live)
        {
            Padding = 6;
            Spacing = new Eto.Drawing.Size(3, 3);
            Rows.Add(new BoolSettingControl(AppResources.ShareMyLocation, a_live, nameof(LiveSettings.ShareMyLocation)));
            Rows.Add(new NumericSettingControl<string>(AppResources.ShareMyID, a_live, nameof(LiveSettings.ShareMyID)));
            Rows.Add(new NumericSettingControl<string>(AppResources.SharedKeys, a_live, nameof(LiveSettings.SharedKeys)));
            Rows.Add(new NumericSettingControl<string>(AppResources.ShareMessage, a_live, nameof(LiveSettings.ShareMessage)));
            Rows.Add(new NumericSettingControl<int>(AppResources.ShareIntervall, a_live, nameof(LiveSettings.ShareIntervallSeconds)));
            Rows.Add(null);
        }
    }
}

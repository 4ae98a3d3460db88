/*
 * Holds general application preferences as plain get/set properties with defaults: interface
 * culture, update, module, bug-report and usage-statistics flags, and network-drop settings. It
 * also builds two Eto controls that edit these preferences, and each setting control is handed
 * this object as its second argument. The language picker also applies the chosen culture through
 * QvxApp.Settings and asks for a restart. The communication group only shows flags, with no change
 * callbacks.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using LanraVia.NetDrop;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings
{
    public class GeneralSettings
    {
        /// <summary>
        /// Empty by default rather than null; GetLanguageUserControl also turns a null back into ""
        /// before the picker reads it.
        /// </summary>
        private string culture = string.Empty;

        public string Culture
        {
            get { return culture; }
            set
            {
                culture = value;
            }
        }

        /// <summary>
        /// Off by default, unlike the update, module and reporting flags below, which all start as
        /// true.
        /// </summary>
        private bool updateCheckDevs;

        public bool UpdateCheckDevs
        {
            get { return updateCheckDevs; }
            set
            {
                updateCheckDevs = value;
            }
        }

        private bool updateAutoCheck = true;

        public bool UpdateAutoCheck
        {
            get { return updateAutoCheck; }
            set
            {
                updateAutoCheck = value;
            }
        }

        private bool automaticCheckForNewModules = true;

        public bool AutomaticCheckForNewModules
        {
            get { return automaticCheckForNewModules; }
            set
            {
                automaticCheckForNewModules = value;
            }
        }

        private bool sendBugReports = true;

        public bool SendBugReports
        {
            get { return sendBugReports; }
            set
            {
                sendBugReports = value;
            }
        }

        private bool sendUsageStatistics = true;

        public bool SendUsageStatistics
        {
            get { return sendUsageStatistics; }
            set
            {
                sendUsageStatistics = value;
            }
        }

        /// <summary>
        /// Created eagerly, so NetDropSettings is not null on a fresh instance; the setter still
        /// accepts any value, null included.
        /// </summary>
        private DropSettings netDropSettings = new DropSettings();

        public DropSettings NetDropSettings
        {
            get { return netDropSettings; }
            set
            {
                netDropSettings = value;
            }
        }

        // control
        public Control GetLanguageUserControl(int w, int h)
        {
            // Callback handed to the picker. It pushes the current Culture to QvxApp.Settings
            // first and only then shows the restart message, whose argument is t8r(246) followed
            // by the culture; an empty Culture yields just that prefix.
            Action<object, object> act = (i, o) =>
            {
                QvxApp.Settings.SetCulture(Culture);
                Helper.Message(string.Format(AppResources.PleaseRestartAppSetting, StandardLayouts.t8r(246) + Culture));
            };

            if (Culture == null) Culture = "";
            // The picker gets twice the requested height (h * 2), and the supported culture codes,
            // names and flag resources are passed as parallel lists.
            PickerSettingControl<string> cultPick = new PickerSettingControl<string>(AppResources.UILanguage, this, StandardLayouts.t8r(247), LocalizedStrings.AllSupportedCultures, LocalizedStrings.AllSupportedCulturesNames,0, w, h * 2, act,false,LocalizedStrings.AllSupportedCultureFlagResources);
            // Centred vertically with no padding on a light yellow background.
            return StandardLayouts.CenterVertical(cultPick, new Padding(0), Colors.LightYellow);
        }

        public Control GetCommunicationUserControl()
        {
            GroupBox cont = new GroupBox();
            cont.Text = StandardLayouts.t8r(248);

            // The controls are created in one order but laid out in another below: ctl1, ctl2,
            // ctl5, ctl4, ctl3. Unlike the language picker, none of them gets a change callback.
            BoolSettingControl ctl5 = new BoolSettingControl(QvLoc.Resources.Resources7.r0752, this, StandardLayouts.t8r(253));
            BoolSettingControl ctl1 = new BoolSettingControl(AppResources.SendUsageStats, this, StandardLayouts.t8r(249));
            BoolSettingControl ctl2 = new BoolSettingControl(QvLoc.Resources.Resources7.r4045, this, StandardLayouts.t8r(250));
            BoolSettingControl ctl3 = new BoolSettingControl(AppResources.SendBugReportParameter, this, StandardLayouts.t8r(251));
            BoolSettingControl ctl4 = new BoolSettingControl(AppResources.AutomaticCheckForNewModules, this, StandardLayouts.t8r(252));

            cont.Content = StandardLayouts.VerticalMargin(ctl1, ctl2, ctl5, ctl4, ctl3, Colors.LightSteelBlue);
            return cont;
        }

    }
}

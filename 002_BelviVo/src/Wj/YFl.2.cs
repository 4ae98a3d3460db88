/*
 * Builds the account and license panel as one vertical stack: a notice label, name and email
 * fields filled from the account manager, license text boxes and buttons. Edits to either field
 * route through one shared delegate to OnSettingValueChanged, which calls x5c.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using LanraVia.User;
using BelviVo;
using BelviVo.UI;
using BelviVo.Settings.Controls;
using Application = Eto.Forms.Application;
using QvxUserShared;

namespace Wj
{
    public partial class YFl : Panel
    {
        Control f5g()
        {
            // A single delegate serves both fields, so an edit to either one reaches the same
            // handler.
            Action<object, object> valChanged = new Action<object, object>(OnSettingValueChanged);

            // Puts a blank line between the two resource messages.
            var re = new Label { Text = AppResources.AccountQvxVersionNeededForFunktion + Environment.NewLine + Environment.NewLine + AppResources.AccountAskGotoShop };

            // Both fields pass the same trailing arguments so they line up with each other.
            var vb_Name = new NumericSettingControl<string>(AppResources.Name, QvxApp.AccountManager.jbM(), AppResources.CharSample, 0, 90, 350, false) { ValueChangedAction = valChanged };
            var vb_Email = new NumericSettingControl<string>(AppResources.TextLoginEmail, QvxApp.AccountManager.Ybv(), AppResources.CharSample, 0, 90, 350, false) { ValueChangedAction = valChanged };
            var bt_VerifyDemo = new Button { Text = AppResources.AccountVerify };
            var la_activateDemolbl = new Label { Text = Environment.NewLine + AppResources.AccountMyLicenses };
            var tb_ImportLicenceBox = new LabelTextbox(AppResources.SerialNo, "", 90, 400, true, false, "");
            var bt_ActivateDemo0 = new Button { Text = AppResources.AccountActivateDemo };
            var lb_importlicTipplbl = new Label { Text = Environment.NewLine + AppResources.AccountImportLic };
            var vb_importLictip = new LabelTextbox(AppResources.AccountManualImportHint1, "", 90, 400, true, true, "");
            var bt_ImportLicenceBtn = new Button { Text = AppResources.AccountReadLic7 };
            var la_gotoShoplbl = new Label { Text = AppResources.AccountAskGotoShop };
            // The last two items are grouped through CenterVertical rather than stacked as
            // separate rows.
            return StandardLayouts.VerticalMargin(re, vb_Name, vb_Email, bt_VerifyDemo, la_activateDemolbl, tb_ImportLicenceBox, bt_ActivateDemo0, lb_importlicTipplbl, vb_importLictip, StandardLayouts.CenterVertical(bt_ImportLicenceBtn, la_gotoShoplbl));
        }

        /// <summary>
        /// Both arguments are ignored, so every change runs x5c the same way.
        /// </summary>
        void OnSettingValueChanged(object a, object b)
        {
            x5c();
        }
    }
}

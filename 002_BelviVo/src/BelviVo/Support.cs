/*
 * Provides two shared status-bar buttons, built once in static fields and handed out through
 * read-only properties. One opens the online manual and also answers F1. The other runs a problem
 * report that checks connectivity, asks the user to confirm, then composes and sends a support
 * email carrying diagnostic details.
 */
using System;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI;

// ReSharper disable ConvertClosureToMethodGroup
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantUsingDirective

namespace BelviVo
{
    abstract class Support
    {
        private static Support s_instance;

        #region App.Command compatible definitions

        /// <summary>
        /// The click handler ignores its sender and arguments and only calls ReportProblem.
        /// </summary>
        static readonly StatusButtonEx s_supportButton = new StatusButtonEx((s, e) => ReportProblem())
        {
            Text = AppResources.ReportProblem + AppResources.More
        };

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Returns the same button instance on every access.
        /// </summary>
        internal static StatusButtonEx SupoortCommand => s_supportButton;
#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// F1 is set here as the button's shortcut.
        /// </summary>
        static readonly StatusButtonEx s_wikiButton = new StatusButtonEx((s, e) => Helper.OpenWiki(""))
        {
            Text = AppResources.OnlineManual + "" + AppResources.OnlineManualPdf + AppResources.More,
            Shortcut = Keys.F1
        };

#pragma warning disable IDE1006 // Naming Styles
        internal static StatusButtonEx WikiCommand => s_wikiButton;
#pragma warning restore IDE1006 // Naming Styles


        /// <summary>
        /// Stops without any message if the machine is offline or the user answers No to the
        /// prompt.
        /// </summary>
        private static void ReportProblem()
        {
            if (!Connectivity.IsOnline())
            {
                return;
            }

            if (!Helper.MessageBoxShowYesNo(AppResources.SupportEmailHint, null, MessageBoxDefaultButton.Yes))
            {
                return;
            }

            // The body starts with a prompt line for the user's description and blank space,
            // followed by assembly details, about text and account count, each block separated by
            // blank lines.
            string body = "" + AppResources.SupportEmailPleaseAddHere + "" + Environment.NewLine +
                          Environment.NewLine + Environment.NewLine

                          + "" + Environment.NewLine +
                          HelperAssemblies.AllAssemblyInfos + Environment.NewLine + Environment.NewLine +
                          QvxApp.AboutInfo + Environment.NewLine + Environment.NewLine +
                          QvxApp.AccountManager.AccountCountString;

            // ReSharper disable once LocalizableElement
            Helper.SendEmail(@"support@mapviewer.example", "Problem Report", body);
        }
        #endregion
    }
}

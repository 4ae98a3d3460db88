/*
 * Shows a selection on a map and chooses the path by the selection's data type. ShowInMapAsync
 * casts its argument to Selection and returns on null or empty. It sends geometry, geography,
 * numeric and string selections to ShowSelectionInMapAsync and binary ones to ShowInMapIntern.
 * Both read the ShowInMap settings and build an Eto layout for a DialogEx, passing it a local
 * function that calls AddSelectionNow on the maps manager's active map. Exceptions from either
 * path are caught and dropped, so failures show nothing.
 */
using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI.Maps;
using SylaNor.Maps.Source;
using Enu = LanraVia.Db.EnumsConsts;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class ShowInMap
    {
        public static async Task ShowInMapAsync(object a)
        {
            var selection = (Selection) a;
            if (Selection.IsNullOrEmpty(selection))
                return;
            try
            {
                // Any other data type matches no case, so nothing is shown.
                switch (selection.Datatype)
                {
                    case Enu.eDatatypes.GEOMETRY:
                    case Enu.eDatatypes.GEOGRAPHY:
                    case Enu.eDatatypes.NUMERIC:
                    case Enu.eDatatypes.STRING:
                        await ShowSelectionInMapAsync(selection);
                        break;
                    case Enu.eDatatypes.BINARY:
                        await ShowInMapIntern(selection);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private static async Task ShowInMapIntern(object a)
        {
            var selection = (Selection) a;
            // If Activate returns false, its out message is shown as a warning and the method
            // stops before any map work.
            if (!MapSourceFactory.Activate(selection, out string message))
            {
                Helper.Message(message, MessageBoxType.Warning);
                return;
            }

            var qvm = QvxApp.MapsManager;
            _ = QvxApp.MainWindow;
            var showInMapSettings = ((Settings.Settings)QvxApp.Settings).Maps.ShowInMap;
            // Reset on each call; DoSomething sets it only when it makes a new map window, so in
            // every other case it stays null.
            showInMapSettings.MapDetalForNewMap = null;
            Label lblSelection = new Label
                {Text = "Selection: " + selection};
            // Reads qvm.Active, so an active map must exist here; the result picks the variant of
            // the replace-main-map group box.
            bool isGeo =
                qvm.Active._mapControlQvm3.Worldmode == LanraVia.Maps.Worldmodes.GEO;
            StackLayout oldnew = StandardLayouts.CenterVertical(showInMapSettings.GetInitialZoomWithFirstpoint(), showInMapSettings.GetReplaceMainmapGroupbox(isGeo),
                VerticalAlignment.Stretch);
            TableLayout ts = StandardLayouts.GenericForm(lblSelection, oldnew);
            // Captured before any dialog opens, so a new window gets the detail that was visible
            // when this method ran.
            LocationArea currentMapDetail = qvm.Active._mapControlQvm3.CurrentVisibleMapDetail;

            void DoSomething()
            {
                // A new window is made only when the manager already holds maps and the setting
                // asks for a new window; qvm.Active is read again after CreateNew.
                if (!qvm.IsEmpty && showInMapSettings.WhichWin ==
                    MapSettings.ShowInMapParameters.WhichWinEnum.New)
                {
                    showInMapSettings.MapDetalForNewMap = currentMapDetail;
                    qvm.CreateNew(null);
                }

                qvm.Active.AddSelectionNow(selection, showInMapSettings);
            }

            // With AlwaysAskParameter set, DoSomething is handed to a modal dialog; otherwise it
            // runs at once with the current settings.
            if (((Settings.Settings)QvxApp.Settings).Maps.ShowInMap.AlwaysAskParameter)
            {
                var askdialog = new DialogEx(
                    Resources7.r3400,
                    Resources7.r3402,
                    ts, "Close",
                    DoSomething,
                    true, true, false);
                askdialog.Size = new Size(400, 300);
                askdialog.SetFocus();
                askdialog.OnlyCloseButton();
                await askdialog.ShowModalAsync();
            }
            else
            {
                DoSomething();
            }
        }

        public static async Task ShowSelectionInMapAsync(object a)
        {
            var selection = (Selection) a;
            // Repeats the null or empty check because this public method can be called directly,
            // not only through ShowInMapAsync.
            if (Selection.IsNullOrEmpty(selection))
                return;
            try
            {
                var showInMapSettings = ((Settings.Settings)QvxApp.Settings).Maps.ShowInMap;
                var qvm = QvxApp.MapsManager;
                _ = QvxApp.MainWindow;
                string selectionText = selection.ToString();
                // Starts empty; no code here sets its text.
                Label lblInfo = StandardLayouts.ADescription("");
                StackLayout layout = new StackLayout
                {
                    Padding = 6,
                    Spacing = 12,
                    Orientation = Orientation.Vertical
                };
                layout.Items.Add(selectionText);
                layout.Items.Add(showInMapSettings.GetInitialZoomGroupbox());
                layout.Items.Add(lblInfo);

                void DoShow()
                {
                    qvm.Active.AddSelectionNow(selection, showInMapSettings);
                }

                var dialog = new DialogEx(
                    "" + AppResources.TextShowInMap,
                    Resources7.r2202,
                    layout, "Close",
                    DoShow,
                    true, true, false);
                dialog.OnlyCloseButton();
                dialog.SetFocus();
                await dialog.ShowModalAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}

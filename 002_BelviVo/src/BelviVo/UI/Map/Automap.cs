/*
 * Lets the user pick or automatically load a map for the active map control's current view.
 * ShowInMap first checks a version feature, and without it hands the control to another layer
 * routine. For WhatMap.All it opens a modal search dialog whose results grid calls back through
 * IPresenterExtra. Other values run BmT between a begin and an end progress report. The dialog and
 * its action button are kept per instance, so each dialog gets a fresh Automap, and the search's
 * Where and Filter are written back to settings after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Search;
using BelviVo;
using BelviVo.Search;
using BelviVo.Settings;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.Source;
using Wj;
using Settings = BelviVo.Settings.Settings;

namespace BelviVo.UI.Map
{
    public partial class Automap : IPresenterExtra
    {
        /// <summary>
        /// Only All opens the dialog; the other values are passed unchanged to BmT and also appear
        /// in the progress hint text.
        /// </summary>
        public enum WhatMap { All = 0, SmallerScale = 1, SmallestScale = 2, LargerScale = 3, LargestScale = 4 };

        private DialogEx dialog;
        private Button btnItemclick;

        /// <summary>
        /// Any exception thrown inside is caught and discarded, so a caller awaiting this never
        /// sees a failure.
        /// </summary>
        public static async Task ShowInMap(WhatMap whatmap)
        {
            try
            {
                var mapcontrol = QvxApp.MapsManager.Active;

                if (!QvxApp.ActualVersion.y1hd(Qjd.ChooseMaps))
                {
                    MoreLayer.emd(null, mapcontrol._mapControlQvm3);
                    return;
                }

                // The first loaded map mark, if any, becomes the preselected search result; it is
                // null when no map is loaded.
                var mapex = mapcontrol._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Map).FirstOrDefault();
                var center = mapcontrol._mapControlQvm3.Center;

                if (whatmap == WhatMap.All)
                {
                    // A new instance is created so that dialog and btnItemclick belong to this one
                    // dialog only.
                    var search = new Automap().ShowSearchDialog(mapex, center);
                    await search.ConfigureAwait(true);
                    return;
                }

                LanraVia.Search.SearchParameter.eWhere where = QvxApp.Settings.Search.AutoMapWhere;
                // The hint is a lookup text, then the enum name, a separator lookup, and the Where
                // value.
                var hint = SJ0.Q903(185644) + whatmap + SJ0.Q903(902) + where;
                mapcontrol._mapControlQvm3.ReportProgress(hint, LanraVia.eReportStatus.Begin, 0);

                await BmT(mapex, center, whatmap);

                mapcontrol._mapControlQvm3.ReportProgress("", LanraVia.eReportStatus.End, 0);
            }
            catch (Exception)
            {
            }
        }

        private async Task ShowSearchDialog(IMarkEx mapex, Coordinate center)
        {
            var parameter = SearchParameter.AutoMap;
            parameter.Where = QvxApp.Settings.Search.AutoMapWhere;
            parameter.Filter = QvxApp.Settings.Search.AutoMapFilter;
            parameter.SelectInResults = mapex;

            // The button starts disabled; ProcessSelectionChanged enables it once a selection
            // exists, and clicking it shows the menu built by CreateMenuItems.
            this.btnItemclick = new Button();
            this.btnItemclick.Image = IconFactory.GetToolbarDynamicIcon(SJ0.Q903(1242), 0, 2);
            this.btnItemclick.Size = EtoHelper.ButtomImageSize;
            this.btnItemclick.Style = SJ0.Q903(133756);
            this.btnItemclick.Enabled = false;

            this.btnItemclick.Click += dgResults_ContextMenuOpening;

            // Without a preselected map mark, the standard maps database supplies the view model.
            ViewModel viewmodel = mapex?.Viewmodel ?? (ViewModel)QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.Maps);

            var searchresults = new MultiSearchControl(parameter, false, viewmodel, this, this.btnItemclick, dgResults_FormattingRow);
            Panel panel = new Panel { Padding = 6, Content = searchresults }; // Just to apply a padding. 

            this.dialog = new DialogEx(SJ0.Q903(185558), parameter.Hint, panel, SJ0.Q903(185576), null, true, true, true);
            this.dialog.Size = new Eto.Drawing.Size(500, 550);
            this.dialog.OnlyCloseButton();

            await this.dialog.ShowModalAsync();

            // Runs only after the modal dialog has closed, reading back whatever the user changed
            // in the search control.
            QvxApp.Settings.Search.AutoMapWhere = searchresults._options.Parameter.Where;
            QvxApp.Settings.Search.AutoMapFilter = searchresults._options.Parameter.Filter;
        }

        private static void dgResults_FormattingRow(object s, GridCellFormatEventArgs e)
        {
            try
            {
                // Only one column is checked; its cell turns red when IsNewMapAndFolderNotExist
                // returns false for the row's map item. Any exception, such as a row that is not a
                // SearchTreeGridItem, leaves the cell unchanged.
                if ( e.Column.ID == SJ0.Q903(134824) )
                {
                    if ( !MapSourceExtensions.IsNewMapAndFolderNotExist(( e.Item as SearchTreeGridItem ).Mark as MapItem, out string filename) )
                        e.BackgroundColor = Eto.Drawing.Colors.Red;
                }
            }
            catch ( Exception )
            {
            }
        }

        async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
        {
            var presenter = this;
            presenter.btnItemclick.Enabled = !selection.IsEmpty;
            // The tooltip includes the selection's text only while a selection exists.
            presenter.btnItemclick.ToolTip = presenter.btnItemclick.Enabled ? ( AppResources.AppBarOptionsText + SJ0.Q903(902) + selection.ToString() ) : AppResources.AppBarOptionsText;
            return false;
        }

        void IPresenterExtra.ContextmenuOpening(MenuItemCollection items, ListPresenterItem current)
        {
            // Clears whatever items the caller supplied so the menu holds only the three entries;
            // current is not used.
            items.Clear();
            items.AddRange(this.CreateMenuItems());
            return;
        }

        void IPresenterExtra.GotFocus()
        {
        }

        bool IPresenterExtra.ProcessDoubleClick()
        {
            // The first entry is always the show-and-close item, so a double click shows the
            // selection on the map and closes the dialog.
            this.CreateMenuItems().First().Command.Execute( null );
            return true;
        }

        private List<MenuItem> CreateMenuItems()
        {
            List<MenuItem> cm = new List<MenuItem>();
            var tmp = new PopupMenuCommandEx(ShowInMapAndClose) { Text = AppResources.TextShowInMap + SJ0.Q903(145170) + AppResources.CloseButton };

            // Means: Clicking this ContextMenu item closes the search result, and shows the selected markers on the map
            cm.Add(tmp);

            // Add the ShowInMapCommand and ShowInXplorerCommand menu items ...
            cm.Add( QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem() );
            cm.Add( QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem() );

            return cm;
        }

        private void dgResults_ContextMenuOpening(object sender, EventArgs e)
        {
            ContextMenuEx cm = new ContextMenuEx();
            ( this as IPresenterExtra ).ContextmenuOpening( cm.Items, null );
            cm.ShowItems();
        }

        private void ShowInMapAndClose(object sender, EventArgs e)
        {
            // Closing the dialog lets ShowSearchDialog resume after ShowModalAsync and save the
            // search settings.
            QvxApp.CommandManager.ShowInMapCommand.Execute();
            this.dialog.Close();
        }
    }
}

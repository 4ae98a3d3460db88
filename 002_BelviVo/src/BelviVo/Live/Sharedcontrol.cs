/*
 * Builds a panel for importing live-tracking positions. The user picks one of four location
 * servers and enters a key; the query button fetches that server's waypoints. Each waypoint is
 * moved to the nearest OSM address match, gets a name, info and timestamp where they are missing,
 * and is saved with the live style into the standard POI table. The saved marks fill a grid, and
 * double-clicking a row opens its detail dialog. UHg shows the panel in a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Live;
using LanraVia.Localization;
using BelviVo.Search;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using Wj;

namespace BelviVo.Live
{
    public class SharedControl : TableLayout
    {
        LabelTextbox txtId;
        OptionPicker<eLiveLocationServer> opickServer;
        GridView _list;
        ReportProgressControl progress;
        IFu btnQuery;
        public static void UHg()
        {
            var s = new SharedControl();
            var msg = AppResources.SharedHint2;

            // The panel is the dialog's body; only a close button is offered, and ShowModal blocks
            // until the dialog is closed.
            var dialog = new DialogEx(AppResources.TextShared, msg, s, SJ0.Q903(134046));
            dialog.Size = new Eto.Drawing.Size(400, 450);
            dialog.OnlyCloseButton();
            dialog.SetCloseButton();
            dialog.ShowModal();
        }

        public SharedControl()
        {
            progress = new ReportProgressControl(false, false, false);
            txtId = new LabelTextbox(SJ0.Q903(134090), "", 80, 0,false,true,"");
            txtId.OnNewValue += delegate (TextControl s) {
                // When the key starts with either of two prefixes, the first character is dropped
                // and the rest is looked up as a test id for the selected server; a non-empty
                // result replaces the typed text.
                if (((string)txtId.Text).StartsWith(SJ0.Q903(153270)) || ((string)txtId.Text).StartsWith(SJ0.Q903(180656)))
                {
                    var res = LanraVia.Live.LiveLocation.GetTestId(opickServer.SelectedItem, ((string)txtId.Text).Substring(1));
                    if (!string.IsNullOrEmpty(res))
                        txtId.SetValue(res);
                }
                // A key must be longer than three characters, so "abc" leaves the query disabled
                // and "abcd" enables it.
                btnQuery.Enabled = txtId.Text.Length > 3;
            };
            btnQuery = new IFu();
            btnQuery.Text = SJ0.Q903(134106);
            btnQuery.Enabled = false;
            btnQuery.Click += async delegate {
                var key = txtId.Text;
                // Progress goes to the panel's own progress control, which DialogHelper reports
                // into throughout the import.
                await DialogHelper(key, opickServer.SelectedItem, progress.ReportProgress);
            };

            opickServer = new OptionPicker<eLiveLocationServer>(SJ0.Q903(133724), 80, 0, 0);
            // Switching server clears the key and shows that server's key format as the
            // placeholder.
            opickServer.OnNewValue += delegate (eLiveLocationServer newvalue) {
                txtId.Text = string.Empty;
                txtId.Placeholder = LanraVia.Live.LiveLocation.GetKeyHelp(newvalue);
            };

            opickServer.Values = new List<eLiveLocationServer>() { eLiveLocationServer.instamapper ,eLiveLocationServer.locatr ,eLiveLocationServer.spotwalla , eLiveLocationServer.vinetto};
            opickServer.SetValue(eLiveLocationServer.instamapper);

            _list = new GridView();
            _list.Columns.Add(PresenterExtensions.ImageTextIconNameStatusColumn);
            _list.Columns.Add(PresenterExtensions.ShortDatetimeColumn);
            _list.Columns.Add(PresenterExtensions.CommentColumn);
            _list.Columns.Add(PresenterExtensions.SourceColumn);

            _list.CellDoubleClick += delegate (object s, GridCellMouseEventArgs e) {
                var wp = (e.Item as SearchTreeGridItem)?.MarkEx;
                if(wp != null)
                {
                    // ReloadList is handed to the detail dialog as its callback, so the grid rows
                    // can be redrawn after the mark changes.
                    QvxApp.XplorerManager.InfoDialogs.CreateDetail(wp, ReloadList, null, null, null, null);
                }
            };
            Padding = 6;
            Spacing = new Eto.Drawing.Size(3, 3);


            Rows.Add(opickServer);
            Rows.Add(txtId);
            Rows.Add(StandardLayouts.CenterVertical(btnQuery, 0));
            Rows.Add(progress);
            Rows.Add(_list);
        }

        async Task DialogHelper(string key, eLiveLocationServer servertype, LanraVia.ReportProgressDelegate reportprogress)
        {
            // Reports the connecting state before waiting on the server request.
            reportprogress(AppResources.ShareConnecting, LanraVia.eReportStatus.Running, -1);
            var items = new List<SearchTreeGridItem>();
            var r = await LiveLocation.GetServer(servertype, key);
            var dbops = (LanraVia.Db.IDbOperations)QvxApp.DatabaseFactory;

            foreach (var wp in r)
            {
                try
                {
                    // Searches only the OSM address table within radius 50 and keeps at most 10
                    // results; only the first match is used.
                    var res = await QvxApp.DatabaseFactory.SearchAddressAsync(new SearchOptions(wp.Coordinate, 50) { MaxResults = 10 }, new List<LanraVia.Db.DefaultDbs.TableType>() { LanraVia.Db.DefaultDbs.TableType.AddressesOsm });
                    if (res.HasResult)
                    {
                        // The coordinate is replaced by the first match's even when name and info
                        // already exist; those two are filled only when empty.
                        wp.Coordinate = res.Foundtems[0].Coordinate;
                        if (string.IsNullOrEmpty(wp.Name))
                            wp.Name = res.Foundtems[0].Name;
                        if (string.IsNullOrEmpty(wp.Info))
                            wp.Info = res.Foundtems[0].Info;
                    }

                    // DateTime.MinValue counts as "no time", so such waypoints get the local
                    // import time.
                    if (wp.Datetime == DateTime.MinValue)
                        wp.Datetime = DateTime.Now;

                    LanraVia.Db.IMarkEx markex = DbHelper.NewMarkEx(wp, null, dbops, null);
                    DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.Live, markex);

                    // The standard POI database and table are checked before saving the mark.
                    await dbops.CheckStandardDbAndTable(markex, LanraVia.Db.DefaultDbs.DbType.Poi, (LanraVia.Db.Categorie)LanraVia.Db.DefaultDbs.GetTable(LanraVia.Db.DefaultDbs.TableType.Poi));
                    markex.Save(false);
                    items.Add(new SearchTreeGridItem(markex));
                    reportprogress(string.Format(SJ0.Q903(140792), markex.Name), LanraVia.eReportStatus.Success, items.Count);
                }
                catch (System.Exception ex)
                {
                    // A failing waypoint is reported and skipped, and the loop goes on with the
                    // next one; items.Count stays the number saved so far.
                    reportprogress(LanraVia.HelperX.CreateExeptionMessage(ex, true, SJ0.Q903(131892)), LanraVia.eReportStatus.Failure, items.Count);
                }
            }
            // The grid gets its rows only after every waypoint has been handled.
            _list.DataStore = items;
            reportprogress(LanraVia.HelperX.CreateExeptionMessage(null, true, SJ0.Q903(150266)), LanraVia.eReportStatus.Success, items.Count);
        }

        void ReloadList(LanraVia.Db.Selection s)
        {
            // Redraws rows 0 through Count-1; with three items that is the range 0..2.
            _list.ReloadData(new Eto.Forms.Range<int>(0, _list.DataStore.Count() - 1));
        }
    }
}

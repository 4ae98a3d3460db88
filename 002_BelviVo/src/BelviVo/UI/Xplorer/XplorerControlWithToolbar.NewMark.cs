/*
 * Handles the explorer toolbar's add and import actions and tree selection. AddNewMark branches on
 * the shared Selection: a single non-map categorie gets a new record and mark, whose detail dialog
 * opens with a hint text; a map categorie goes through a map-picking dialog; any other selection
 * opens the generic add dialog. ImportToSelection passes the selection to the vector file import
 * dialogs. SelectTreeNodeAsync refreshes the tree on a given uid, the stored current one, or the
 * root.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout
    {
        /// <summary>
        /// Creates a new mark in the selected categorie, or adds maps to a map categorie
        /// </summary>
        private async void AddNewMark()
        {
            try
            {
                if (Selection.IsSingleCategorie)
                {
                    LanraVia.Db.IMark mark = null;

                    string filenameOrURL = null;

                    if (Selection.CategorieDatatype != LanraVia.Db.EnumsConsts.eDatatypes.MAP)
                    {
                        // The filename or URL returned for the new record is passed on to NewMark
                        // for the selected categorie.
                        filenameOrURL = LanraVia.Db.DbHelper.NewRecord(Selection.CategorieDatatype);

                        mark =
                             LanraVia.Db.DbHelper.NewMark(Selection.MarkFirstItem as LanraVia.Db.Categorie, filenameOrURL);

                        if (mark is LanraVia.Db.Route)
                        {
                            // Route marks get a profile built from the flags, router db and truck
                            // values in the navigation settings.
                            var financeSettings = QvxApp.Settings.Navi;
                            ((LanraVia.Db.Route)mark).Profile =
                                new LanraVia.Navi.Profiles.Profile(financeSettings.ProfileFlags, financeSettings.RouterDb, financeSettings.Truck);
                        }

                        // The detail dialog is opened on the mark returned by NewMarkEx, not the
                        // one from NewMark.
                        var mrk = LanraVia.Db.DbHelper.NewMarkEx(mark, Selection.DestViewmodel);

                        var text = string.Format(LanraVia.Localization.AppResources.NewMarkHint,
                              LanraVia.Db.DbHelper.DatatypeToString(mrk.Datatype));

                        ((InfoDialogManager)QvxApp.XplorerManager.InfoDialogs).CreateDetail(mrk, null, text, null, null, () => { });
                    }
                    else
                    {
                        var selection = await Dialogs.AddMap.Add(Selection);

                        // A null or empty result from the map dialog opens no detail dialog.
                        if (selection != null && selection.Count > 0)
                        {
                            var text = string.Format(LanraVia.Localization.AppResources.NewMarkHint,
                                LanraVia.Db.DbHelper.DatatypeToString(Selection.CategorieDatatype));

                            ((InfoDialogManager)QvxApp.XplorerManager.InfoDialogs).CreateDetail(selection, null, text, typeof(XplorerControlWithToolbar), null, null, null);
                        }
                    }
                }
                else
                {
                    // Reached when the selection is not a single categorie.
                    await Dialogs.Add.Item(Selection, s => { });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Imports a file into the current selection
        /// </summary>
        private async void ImportToSelection()
        {
            await BelviVo.Import.ImportDialogs.SelectAndImportVectorFiles(Selection);
        }

        /// <summary>
        /// Selects the given node in the tree, the last selected one or the root node
        /// </summary>
        /// <param name="content"></param>
        private async Task SelectTreeNodeAsync(LanraVia.Db.UID content)
        {
            if (content == null)
            {
                // Falls back to the uid stored as TreeCurrentUid in the explorer settings.
                content = LanraVia.Db.UID.Create(QvxApp.Settings.XPlorer.TreeCurrentUid, QvxApp.DatabaseFactory);
            }

            // Checked again because the stored uid may not yield a valid UID; in that case the
            // tree refreshes on the root node uid instead.
            if (content != null && content.IsValid)
            {
                await TreeControl.RefreshTree(content, null, false);
            }
            else
            {
                await TreeControl.RefreshTree(QvxApp.ConnectionManager.RootNodeUid, null, true);
            }
        }
    }
}

/*
 * Shows a modal dialog in which the user picks a viewmodel category to serve as the table for a
 * selection. Start loads the root viewmodel databases and builds a two-level tree: viewmodels that
 * have categories of the selection's datatype, each with those categories beneath it. The category
 * already assigned to the selection is preselected. The selection handler enables the default
 * button only for category entries. On confirm, the chosen viewmodel and category are assigned to
 * the selection, and the active explorer's selection UI is reloaded when the checkbox is ticked.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Maps;
using System;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer;

/// <summary>
/// For viewmodel & sleection baseset operations we need a table
/// </summary>
public class SelectTable
{
    // -------------------------------------------------------
    /// <summary>
    /// Fill the TreeGrid
    /// </summary>
    public static async Task Start(object box)
    {
        // The box must hold a Selection; any other object makes this cast throw
        // InvalidCastException.
        var selection = (Selection)box;

        ListPresenter list                       = null;
        // Declared before use because the SelectionChanged handler captures it while it is still
        // null; the handler only works once the dialog is assigned further down.
        DialogEx      dialog                     = null;
        TreeGridItemCollection treeGridItemParent = null;
        TreeGridItem treeGridItemList             = null;
        TreeGridItem treeGridItemSelected         = null;
        // QlikView Viewmodel
        //
        var viewModels = await QvxApp.ConnectionManager.GetRootDatabases(QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.Qvw));

        //
        // Heart of the Table: Fill the List with Viewmodels and their Categories
        //
        treeGridItemParent = new TreeGridItemCollection { };
        foreach(ViewModel viewModel in viewModels)
        {
            //
            // Get all Categories
            //
            var categories = viewModel.GetCategories(selection.Datatype); // For StartSelection: Whole DB
            // A viewmodel without categories of the requested datatype is skipped, so no empty
            // viewmodel node appears in the tree.
            if(System.Linq.Enumerable.Count(categories) <= 0)
                continue;
            //
            // Create FileItem
            //
            var fileitem = new FileItem { Source = viewModel.Path, Name = viewModel.Name };
            treeGridItemList = new PmTreeGridItem(DbHelper.NewMarkEx(fileitem));
            treeGridItemParent.Add(treeGridItemList);
            foreach(Categorie category in categories)
            {
                var categoryItem = new PmTreeGridItem(DbHelper.NewMarkEx(category,viewModel));
                treeGridItemList.Children.Add(categoryItem);
                // Both the category id and the viewmodel path must match, since the same category
                // id can exist in several viewmodels; if more than one item matches, the last one
                // wins.
                if(category.Id == selection.MarkFirstItem.IdCat && viewModel.Path == selection.DestViewmodel.Path)
                {
                    treeGridItemList.Expanded = true;
                    treeGridItemSelected      = categoryItem;
                }
            }
        }
        //
        // Prepare the table
        //
        list = new ListPresenter(default(SelectionCreator));
        //
        // Add columns to list
        //
        list.Columns.Add(PresenterExtensions.ImageTextIconNameColumn);
        list.DataStore     = treeGridItemParent;
        list.SelectionChanged += (s, e) =>
                             {
                                 var entry         = (list.SelectedItem as PmTreeGridItem)?.MarkEx;
                                 // Viewmodel nodes and an empty selection leave the entry as
                                 // something other than a CatEx, so the default button can only
                                 // confirm a category.
                                 dialog.DefaultButton.Enabled = entry is CatEx;
                             };
        list.Focus();
        //
        // Checkboxes
        //
        var chkSetDefault = new CheckBox { Text = AppResources.TableSetDefault, Checked = true };
        //
        // Buttons and close
        //
        Action closeDialog = () =>
                             {
                                 // Assumes a tree item is selected, which the button enablement
                                 // above provides when confirming through the default button.
                                 var entry = (list.SelectedItem as PmTreeGridItem).MarkEx;
                                 // Otherwise, we say: entry is selection table in QV
                                 DefaultTables.AssignViewmodelAndCat(selection,   
                                                                     new Selection(entry));

                                 // The checkbox starts ticked, so by default the explorer is
                                 // refreshed with the new entry.
                                 if(chkSetDefault.Checked.Value)
                                 {
                                     XplorerControlWithToolbar xplorer = QvxApp.XplorerManager.ActiveInstance;
                                     // With no active explorer the assignment above still stands;
                                     // only the UI reload is skipped.
                                     if(xplorer == null)
                                         return;
                                     xplorer.LoadSelectionsUI(entry);
                                 }
                             };
        //
        // VBox layout
        //
        var stackLayout = new StackLayout
                          {
                              Orientation               = Orientation.Vertical,
                              HorizontalContentAlignment = HorizontalAlignment.Stretch,
                              Padding                   = 6,
                              Spacing                   = 6,
                              Items                     = { new StackLayoutItem(list, true), chkSetDefault }
                          };
        string dlgTitle = AppResources.TableSelect;
        //
        // Text depending on type
        //
        string dlgText = string.Format(AppResources.TableSelectHint, DbHelper.DatatypeToString(selection.Datatype));
        //
        // Create Dialog-Box
        //
        dialog = new DialogEx(dlgTitle, dlgText, stackLayout, "", closeDialog, true, true, false);
        //
        // Make Dialog bigger
        //
        dialog.Size = new Size(350, 400);
        dialog.CenterParent();
        //
        // Make selected the actual Viewmodel if @destViewmodel = actual viweModel
        //
        if(treeGridItemSelected != null)
        {
            // Set after the dialog exists, so the SelectionChanged handler can enable the default
            // button for the preselected category.
            list.SelectedItem = treeGridItemSelected;
        }
        //
        // Show Dialog
        //
        await dialog.ShowModalAsync();
    }
}

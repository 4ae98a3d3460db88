using System;
using System.IO;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class Add
    {
        /// <summary>
        /// Kept static so the table types chosen in one Tables dialog are preselected the next time
        /// any Tables dialog opens; it starts at DT_PREDEFINED.
        /// </summary>
        private static EnumsConsts.eDatatypes CreateTableTypes = EnumsConsts.eDatatypes.DT_PREDEFINED;

        /// <summary>
        /// Shows the add dialog that fits the datatype of the destination
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="refresh_action"></param>
        public static async Task Item(object destination, Action<Selection> refresh_action)
        {
            // The destination must be a Selection, otherwise the cast throws. Datatypes other than
            // route, database or folder show no dialog and the task completes at once.
            var datatype = ((Selection)destination).Datatype;

            if (datatype == EnumsConsts.eDatatypes.DT_ROUTE)
                await RouteWP(destination, refresh_action);
            else if (datatype == EnumsConsts.eDatatypes.DT_DATABASE)
                await Tables(destination, refresh_action);
            else if (datatype == EnumsConsts.eDatatypes.DT_FOLDER)
                await Database(destination, refresh_action);
        }

        /// <summary>
        /// Creates a new folder or a new database in the destination folder
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="refresh_action"></param>
        private static async Task Database(object destination, Action<Selection> refresh_action)
        {
            const string DefaultDbExtension = LanraVia.Db.FileExtensions.Wj;

            var dbViewmodel = (Selection)destination;

            var rbFolder = new RadioButton {Text = LanraVia.Localization.AppResources.TextDbFolder};
            LabelTextbox textboxFolder = new LabelTextbox(Wj.SJ0.Q903(8338), LanraVia.Localization.AppResources.TextNewFolder, 0, 300);

            rbFolder.CheckedChanged += 
                delegate (object s1, EventArgs e1) 
                { 
                    textboxFolder.Enabled = rbFolder.Checked; 
                };

            LabelTextbox textboxDb = new LabelTextbox(Wj.SJ0.Q903(8338), LanraVia.Localization.AppResources.MessageNewDatabase, 0, 300);
            // Passing rbFolder puts both buttons in one group, so checking one unchecks the other
            // and the CheckedChanged handlers toggle the two text boxes in turn.
            var rbDb = new RadioButton(rbFolder) {Text = LanraVia.Localization.AppResources.DatabaseText, Checked = true };

            rbDb.CheckedChanged += 
                delegate (object s1, EventArgs e1) 
                { 
                    textboxDb.Enabled = rbDb.Checked; 
                };

            var layout = new StackLayout
            {
                Padding = 6,
                Spacing = 12,
                Orientation = Orientation.Vertical,
                Items =
                {
                    new StackLayoutItem(StandardLayouts.ADescription(string.Format("{0} {1}",
                        QvLoc.Resources.Resources7.r3203,
                        dbViewmodel.ToString()))),
                    new StackLayoutItem(StandardLayouts.CenterVertical(new object[] { rbFolder, textboxFolder })),
                    new StackLayoutItem(StandardLayouts.CenterVertical(new object[] { rbDb, textboxDb }))
                }
            };

            var dialog = new DialogEx(QvLoc.Resources.Resources7.r3200,
                QvLoc.Resources.Resources7.r3202, layout, Wj.SJ0.Q903(187564), delegate()
            {
                string dest_db = null;

                // Any failure while creating the folder or the database is shown in a message
                // box, and refresh_action is not called for that attempt.
                try
                {
                    // Creating a new folder ...
                    if (rbFolder.Checked)
                    {
                        // An empty folder name does nothing; a name of only spaces passes this
                        // check but trims to empty, so the combined path is the destination folder
                        // itself.
                        if (!string.IsNullOrEmpty(textboxFolder.Text))
                        {
                            // Create new folder there
                            string folder = Path.Combine(dbViewmodel.MarkFirstItem.Source, textboxFolder.Text.Trim());

                            // Create a non existing folder
                            Helper.CreateFolder(folder, "");

                            refresh_action(dbViewmodel);
                        }
                    }
                    else if (rbDb.Checked) // ... or one database
                    {
                        // The extension is always appended, so entering "maps" creates
                        // "maps.qvdb" and entering "maps.qvdb" creates "maps.qvdb.qvdb".
                        if (!string.IsNullOrEmpty(textboxDb.Text))
                        {
                            // Providing filename
                            dest_db = Path.Combine(dbViewmodel.MarkFirstItem.Source, textboxDb.Text.Trim() + DefaultDbExtension);

                            // Create the database
                            QvxApp.DatabaseFactory.OpenDatabase(dest_db, false, (LanraVia.Db.EnumsConsts.eDatatypes.DT_REAL | LanraVia.Db.EnumsConsts.eDatatypes.DT_INFO), true);

                            // Refresh runs only after OpenDatabase returns without throwing, so
                            // the tree is not reloaded for a database that failed to be created.
                            refresh_action(dbViewmodel);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, MessageBoxType.Error);
                }
            });

            await dialog.ShowModalAsync();

            return;
        }

        /// <summary>
        /// Creates new tables in the destination database
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="refresh_action"></param>
        private static async Task Tables(object destination, Action<Selection> refresh_action)
        {
            // The destination must be a Selection, otherwise the cast throws before the dialog is
            // shown.
            var dbViewmodel = (Selection)destination;

            // createtables layout
            var layouttables = new LayoutCreateTables(CreateTableTypes);

            var layout = new StackLayout
            {
                Padding = 6,
                Spacing = 12,
                Orientation = Orientation.Vertical,
                Items =
                {
                    new StackLayoutItem(StandardLayouts.ADescription(QvLoc.Resources.Resources7.r3212 + Wj.SJ0.Q903(188498) + dbViewmodel.ToString())),
                    new StackLayoutItem(layouttables)
                }
            };

            var dialog = new DialogEx(QvLoc.Resources.Resources7.r3200,
                QvLoc.Resources.Resources7.r3202, layout, Wj.SJ0.Q903(187564), delegate()
            {
                // The chosen types are stored before the tables are created, so they are
                // remembered even when creating a table throws and the error is reported.
                try
                {
                    // createtables:  Get the selected new datatype
                    Add.CreateTableTypes = layouttables.Selected;

                    // Create new mark blocks
                    foreach (var kvp in layouttables.NewTableNames)
                    {
                        // create a new datatype block in the selected database
                        dbViewmodel.DestViewmodel.GetOrCreateCategorieId(kvp.Value, kvp.Key);
                    }

                    // Reached only if every table in NewTableNames was created; when the list is
                    // empty, the view is still refreshed.
                    refresh_action(dbViewmodel);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, MessageBoxType.Error);
                    refresh_action(dbViewmodel);
                }
            });

            // Fixed size so the table type list of LayoutCreateTables fits without being cut off.
            dialog.Size = new Size(385, 420);

            await dialog.ShowModalAsync();
        }

        /// <summary>
        /// Adds a new waypoint to the destination route
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="refresh_action"></param>
        private static async Task RouteWP(object destination, Action<Selection> refresh_action)
        {
            const int max_length1 = 80;
            const int max_length = 200;

            var selection = (Selection)destination;
            // Declared before the dialog so the OK delegate can capture it; it is assigned
            // afterwards because its constructor needs the dialog's default button.
            CoordinateBox cooBox = null;

            LabelTextbox textboxName = new LabelTextbox(Wj.SJ0.Q903(8338), Wj.SJ0.Q903(188488), max_length1, max_length);

            StackLayout layout = new StackLayout
            {
                Padding = 6,
                Spacing = 12,
                Orientation = Orientation.Vertical,
                Items =
                {
                    string.Format(LanraVia.Localization.AppResources.TextCreateNewIn,
                        LanraVia.Localization.AppResources.TextDbRouteWPs,
                        selection.ToString()),
                    new StackLayoutItem(textboxName)
                }
            };

            DialogEx dialog = new DialogEx(QvLoc.Resources.Resources7.r3200, 
                QvLoc.Resources.Resources7.r3202, layout, Wj.SJ0.Q903(187564), delegate ()
            {
                // Only the first selected item is used. If its mark is not a Route,
                // destinationRoute is null and the next statement throws, and this delegate has no
                // try/catch.
                Route destinationRoute = selection[0].Mark as Route;

                RouteWaypoint newrw = new RouteWaypoint
                {
                    Name = (string)textboxName.Text,
                    IdParent = destinationRoute.Id,
                    Coordinate = cooBox.Coordinate
                };

                // Create and save RouteEx
                RouteEx routeExNew = new RouteEx(destinationRoute, selection.DestViewmodel);

                // Add new waypoint
                routeExNew.AddRouteWp(newrw, false);

                // save to the database
                routeExNew.Save(true);

                refresh_action(selection);
            });

            // CoordinateBox calls this to enable OK only while its coordinate is accepted, so the
            // waypoint delegate does not run with a coordinate the box rejects.
            void setDbDefaultDialogueButton(bool ok)
            {
                dialog.DefaultButton.Enabled = ok;
            }

            // Starts at Coordinate.Empty and uses the same 80/200 length limits as the name box;
            // it is added last, so it appears below the name field.
            cooBox = new CoordinateBox(LanraVia.Localization.AppResources.TextCoordinate, Coordinate.Empty, setDbDefaultDialogueButton, max_length1, max_length);
            layout.Items.Add(new StackLayoutItem(cooBox));

            await dialog.ShowModalAsync();

            return;
        }
    }
}

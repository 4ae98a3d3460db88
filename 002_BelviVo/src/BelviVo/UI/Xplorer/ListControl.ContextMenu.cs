/*
 * Builds the list panel's right-click menu, keeps the list's row selection in step with a given
 * mark, and lets the list act as a drag-and-drop target. The menu is cleared and refilled each
 * time it fires: clicks on empty space get a short add/import menu, and clicks on rows get
 * draw-manager entries followed by the full command set. Finding a mark's row goes from EuT
 * through Pub, which looks up the index, to mui, which selects that row. Dropped selections go to
 * OnDrop, and dropped files go to DropFiles before the map is refreshed.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.DragDrop;
using LanraVia.Localization;
using BelviVo.UI.DragDrop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;
using BelviVo.Gps;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Panel, IDragDrop
    {
        #region Fired
        void CuF ( object a, EventArgs b ) {
            var itemsCollection = _list.ContextMenu.Items;
            // Clearing first stops the entries from the previous opening from piling up, since the
            // same menu object is refilled on every opening.
            itemsCollection.Clear ( );

            // Empty-space clicks get only the add and import commands, after AddCommands is run
            // for the tree selection. The early return skips the row commands below.
            if ( _emptySpaceClicked ) {
                _xplorer.AddCommands ( _treeSelection );

                itemsCollection.AddRange ( new List<MenuItem> {
                  QvxApp.XplorerManager.Active.AddCommand.CreateMenuItem(),
                  QvxApp.XplorerManager.Active.ImportCommand.CreateMenuItem(),
              } );

                _list.ContextMenu.Closed += ListClosed;
                return;
            }

            // When a draw manager exists, its entries go in before the standard commands. It is
            // given the first marked item of the map selection, or null if there is no map
            // selection.
            _xplorer.DrawManager?.ProcessPopup ( itemsCollection, MapSelection ( )?.MarkFirstItem, true, true );

            itemsCollection.AddRange ( new List<MenuItem> {
                ((CommandManager) QvxApp.CommandManager).InfoCommand.CreateMenuItem(),
                new SeparatorMenuItem(),

                ((CommandManager) QvxApp.CommandManager).ShowInMapCommand.CreateMenuItem(),
                ((CommandManager) QvxApp.CommandManager).RemoveFromMapCommand.CreateMenuItem(),
                new SeparatorMenuItem(),

                QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem(),
                new SeparatorMenuItem(),

                ((CommandManager) QvxApp.CommandManager).CutCommand.CreateMenuItem(),
                ((CommandManager) QvxApp.CommandManager).CopyCommand.CreateMenuItem(),

                ((CommandManager) QvxApp.CommandManager).PasteCommand.CreateMenuItem(),
                ((CommandManager) QvxApp.CommandManager).DuplicateCommand.CreateMenuItem(),
                new SeparatorMenuItem(),

                ((CommandManager) QvxApp.CommandManager).DeleteCommand.CreateMenuItem(),
                QvxApp.CommandManager.RenameCommand.CreateMenuItem(),
                new SeparatorMenuItem(),

                QvxApp.XplorerManager.Active.AddCommand.CreateMenuItem(),
                QvxApp.XplorerManager.Active.ActiveTableCommand.CreateMenuItem(),
                QvxApp.XplorerManager.Active.ImportCommand.CreateMenuItem(),
                new SeparatorMenuItem(),

                ((CommandManager) QvxApp.CommandManager).PrintListCommand.CreateMenuItem(),
                QvxApp.CommandManager.ExportCommand.CreateMenuItem(),
                QvxApp.CommandManager.SendCommand.CreateMenuItem()
            } );

            // A ShowOnDisk command brings a separator, ShowOnDisk and BackupDb. Without it, a
            // separator and BackupDb are added only when BackupDb exists.
            if ( QvxApp.CommandManager.ShowOnDiskCommand is {} ) {
                itemsCollection.AddRange ( new List<MenuItem> {
                    new SeparatorMenuItem(),
                    ((CommandManager) QvxApp.CommandManager).ShowOnDiskCommand.CreateMenuItem(),
                    QvxApp.CommandManager.BackupDbCommand.CreateMenuItem()
                } );
            }
            else if ( ((CommandManager) QvxApp.CommandManager).BackupDbCommand is {} ) {
                itemsCollection.Add ( new SeparatorMenuItem ( ) );
                itemsCollection.Add ( ((CommandManager) QvxApp.CommandManager).BackupDbCommand.CreateMenuItem() );
            }
        }

        #endregion

        #region Properties
        #endregion
        public async Task<bool> auK ( LanraVia.Db.Selection a, Control b = null ) {
            // The context menu is detached while dus runs and then restored. The draw manager
            // reprocesses the detached menu's items with false as the third flag, and dus's result
            // is returned unchanged.
            ContextMenu c = _list.ContextMenu;
            _list.ContextMenu = null;
            bool d = await dus ( a );
            ChooseXplorerControl.controlChangedType = ChangeTable.Selection;

            _xplorer.DrawManager?.ProcessPopup ( c?.Items, MapSelection ( )?.MarkFirstItem, false, true );
            _list.ContextMenu = c;
            return d;
        }
        void guP ( ) {
            // Selection-change reporting is off while the list is repositioned, so the
            // programmatic move is not reported as a user change.
            _reportSelectionChange = false;

            // An empty or missing data store calls Quk, which refreshes the current tracks from
            // the track log. Otherwise DkWF is called with row 0.
            if ( _list.DataStore is null || System.Linq.Enumerable.Count ( _list.DataStore ) == 0 ) {
                Quk ( null, null );
            }
            else {
                DkWF ( _list, 0 );
            }

            _reportSelectionChange = true;
        }
        public async Task hu5 ( LanraVia.Db.Selection a ) {
            // Nothing is awaited, so the new selection is stored and applied synchronously before
            // the task completes.
            _selection = a;
            guP ( );
        }
        async void Quk ( object a, EventArgs b ) {
            _xplorer.UpdateCurrentMytracks ( QvxApp.MyLocationManager.TrackLog );
        }
        // returns false if no mark was found in the datastore
        public bool EuT ( IMarkEx a ) {
            int b;

            if ( a is null ) {
                return false;
            }

            // Pub returns -1 when the mark is not in the list. Any other index is selected through
            // mui.
            b = Pub ( a.Mark );
            if ( b > -1 ) {
                mui ( b );
                return true;
            }

            return false;
        }

        int Pub ( IMark a ) {
            // Returns the mark's row index, or -1 for a null mark or a null data store.
            int b = -1;

            try {
                if ( a is null ) { return b; }

                if ( _list.DataStore is null ) {
                }
                else if ( _list.DataStore as QueryCursor is object ) {
                    // A QueryCursor is searched by record id, not by reference as in the scan below.
                    b = ( _list.DataStore as QueryCursor ).GetIndexOf ( a.Id );
                }
                else {
                    bool found = false;
                    // b starts at -1 and is raised before each comparison, so it equals the
                    // current row. A match on the third item stops the loop with b at 2, and a
                    // full scan without a match resets b to -1.
                    foreach ( object y in _list.DataStore ) {
                        b++;
                        ListPresenterGridItem c = (ListPresenterGridItem) y;
                        if ( c.Mark == a ) {
                            found = true;
                            break;
                        }
                    }
                    if ( !found ) {
                        b = -1;
                    }
                }
            }
            catch ( Exception ) {
            }
            return b;
        }
        public void mui ( int a ) {
            // The selection is replaced with this single row, and Jkg8 is then called with the
            // same index.
            _list.SelectedRows = new List<int> { a };
            Jkg8 ( _list, a );
        }
        #region IDragDrop interface
        bool IDragDrop.AllowInsert {
            // Drops are never inserted at a position inside the list.
            get { return false; }
        }
        DropAction IDragDrop.DropAllowSelection ( LanraVia.Db.Selection a, IMarkEx b, DropAction c ) {
            // The target is the tree selection, and the mark under the pointer is ignored.
            return kkg9 ( a, _treeSelection, c );
        }
        DropAction IDragDrop.DropAllowFiles ( string[] a, IMarkEx b ) {
            // Files are accepted, as a copy, only when their content matches the datatype of the
            // tree selection's category.
            if ( Filetypes.MatchContent ( a, new List<LanraVia.Db.EnumsConsts.eDatatypes> { _treeSelection.CategorieDatatype } ) ) {
                return DropAction.Copy;
            }

            return DropAction.None;
        }
        async Task IDragDrop.DropSelection ( LanraVia.Db.Selection a, IMarkEx b, DropAction c, int d ) {
            // Only Move and Copy reach OnDrop, with -1 as the position. Other actions, the mark
            // and the drop index d are ignored.
            switch ( c ) {
                case DropAction.Move:
                case DropAction.Copy:
                    await OnDrop ( a, c, -1 );
                    break;
            }
        }
        async Task IDragDrop.DropFiles ( string[] a, IMarkEx b ) {
            // The map is redrawn once the import has finished.
            await DropFiles ( a );

            await _xplorer.RefreshCurrentMap ( );
        }

        #endregion
        #region UI-Event: map
        void MuA ( object a, EventArgs b ) {
            // Selects every row in the list.
            _list.SelectAll();
        }
        #endregion
        #region UI-Event: grid

        void au6 ( object a, GridViewCellEventArgs b ) {
        }

        void au0 ( object a, GridCellFormatEventArgs b ) {
        }
        #endregion

        #region UI
        async void Bur ( object a, EventArgs b ) {
            // Reloads the list through the explorer.
            await _xplorer.RefreshListAsync();
        }

        async void xuc ( ) {
            // Selects the parent of the explorer's current selection in both the tree and the
            // list.
            await _xplorer.SelectParentInTreeAndListAsync(_xplorer.Selection);
        }
        #endregion
    }
}

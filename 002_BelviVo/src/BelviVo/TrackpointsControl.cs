/*
 * Lists the trackpoints of the first selected track in a grid inside a tab whose content is built
 * only on first load. The grid is created with trackpoint columns when the content is first built;
 * LazyLoad and TabSelected then call Refresh, which flattens the track's segments into rows. While
 * the grid has focus, mouse-down selection pushes its items to the command manager, and the
 * context menu offers show-in-map, copy and delete. SaveChanges reports a mark-list change to the
 * caller when the _pointsChanged flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Localization;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo
{
    namespace UI.Xplorer
    {        
        public class TrackpointsControl:LazyTabPage, IDetails, IPresenterExtra
        {           
            ListPresenter _stations;
            TrackEx _trackex;
            DetailsControl _details;
            bool _pointsChanged;

            /// <summary>
            /// Stores the details control and sets the caption and content factory; the grid itself
            /// is not created until that factory runs.
            /// </summary>
            public TrackpointsControl(DetailsControl details) 
            {
                _details = details;
                
                this.Text = AppResources.TextDbTrackpoints;
                CreateContentFunc = WUG;
            }

            /// <summary>
            /// When the grid has focus, its selected items are cast to their marks and handed to
            /// the command manager as a trackpoint selection, then true is returned; otherwise
            /// false.
            /// </summary>
            internal override bool CheckSelectionAfterMouseDown()
            {
                if (_stations != null && _stations.HasFocus)
                {                   
                    var selection = new Selection(_stations.SelectedItems.Select(i => (IMarkEx)(i as ListPresenterItem).MarkEx));

                    if (selection != null)
                    {
                        if (selection.Count >= 0)
                        {
                            QvxApp.CommandManager.UpdateCommands(selection, null, SelectionCreator.TrackPoint);
                        }

                        return true;
                    }                        
                }

                return false;
            }

            /// <summary>
            /// Sets the flag later read by SaveChanges and asks the details control to re-evaluate
            /// its save button.
            /// </summary>
            void ModificationFired()
            {
                _pointsChanged = true;

                _details.CheckSaveButtonState();
            }

            /// <summary>
            /// This tab contributes no toolbar commands; each read returns a new empty list.
            /// </summary>
            List<Command> IDetails.ToolbarCommands
            {
                get
                {
                    return new List<Command>();
                }
            }            
            
            void GV_CellEdited(TextControl e)
            {
                _details.CheckSaveButtonState();
            }

            internal override void TabSelected()
            {                
                base.TabSelected();

                // A pending refresh is deferred until the tab is shown again.
                if (NeedRefresh)
                {
                    Refresh();
                }
            }

            internal override void LazyLoad()
            {
                base.LazyLoad();

                Refresh();
            }
            
            /// <summary>
            /// Returns early while content is not loaded, because _stations only exists after the
            /// content factory has run.
            /// </summary>
            public void Refresh()
            {
                if (NeedLazyLoad)
                {
                    return;
                }

                NeedRefresh = false;

                // The first selected item must be a TrackEx; any other type makes this cast throw.
                _trackex = (TrackEx)_details._selection.MarkExFirstItem;
                var ii = new TreeGridItemCollection();

                // Segments are walked in order, so a track with segments of 3 and 2 points yields
                // 5 rows, each wrapping one point together with its parent track.
                foreach (var segm in (_trackex.Track))
                {
                    foreach (var p in segm)
                    {
                        var lpi = new ListPresenterItem(new TrackpointEx((Trackpoint)p, _trackex));
                        ii.Add(lpi);
                    }
                }

                _stations.DataStore = ii;
            }

            /// <summary>
            /// Only overwrites what when points changed; otherwise the caller's value is left as it
            /// was.
            /// </summary>
            public void SaveChanges(ref WhatsChanging what)
            {
                if (_pointsChanged)
                {
                    what = WhatsChanging.MarksList;
                }
            }

            void IPresenterExtra.ContextmenuOpening(MenuItemCollection mici, ListPresenterItem lpi)
            {                
                // A null item gets no menu entries.
                if (lpi != null)
                {
                    mici.Add(QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem());
                    mici.Add(new SeparatorMenuItem());
                    mici.Add(QvxApp.CommandManager.CopyCommand.CreateMenuItem());
                    mici.Add(new SeparatorMenuItem());
                    mici.Add(QvxApp.CommandManager.DeleteCommand.CreateMenuItem());
                }                
            }

            void IPresenterExtra.GotFocus()
            {                
            }

            bool IPresenterExtra.ProcessDoubleClick()
            {
                return false;
            }

            async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
            {                
                return false;
            }

            /// <summary>
            /// Builds the grid with the trackpoint column set and a visible header, and wraps it in
            /// a padded table layout that becomes the tab content.
            /// </summary>
            Control WUG()
            {
                _stations = new ListPresenter(SelectionCreator.TrackPoint, this, null, false, false, false);

                foreach (var col in ListColumns.GetGridcolumns(EnumsConsts.eDatatypes.Trackpoint))
                {
                    _stations.Columns.Add(col);
                }               
                
                _stations.ShowHeader = true;
                _stations.SetCursorOnDoubleClick = true;

                var tabLayout = new TableLayout { Padding = 6, Spacing = new Size(3, 3) };                

                tabLayout.Rows.Add(_stations);

                return tabLayout;
            }
        }
    }
}

/*
 * Switches the details panel to a new selection. It saves pending edits on the old selection,
 * decides whether the tab pages must be rebuilt, and builds the pages that fit the selection's
 * datatype or detail flags. It then refreshes details and commands and restores a tab. The method
 * shares _selection, _lazyTabControl and _lastTabIndex, which remembers the last tab index for
 * each datatype. The SelectedIndexChanged handler may be detached while pages change and is
 * attached once at the end.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using Newtonsoft.Json.Linq;
using LanraVia;
using LanraVia.Files;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Panel
    {
        async Task ShowSelectionAsync(Selection selection, Type selectedtab)
        {
            // Null means the rebuild decision is still open, true rebuilds the pages, and false
            // keeps the current pages.
            bool? rebuildPages = null;

            if (!DbExtensions.IsSame(selection, _selection))
            {
                // Saving happens before _selection is replaced, so pending edits go to the item
                // being left.
                await SaveChanges();

                if (selection != null)
                {
                    _lazyTabControl.SelectedIndexChanged -= LazyTabControl_SelectedIndexChanged;

                    // Project entries are swapped for their original item before the datatype
                    // comparison.
                    selection = selection.ToOriginalIfProject();

                    var previousDatatype = _selection?.Datatype;

                    // Going from a Track to a Route, or from no previous selection to any item,
                    // forces a rebuild. Going from one Track to another keeps the pages. Going
                    // from None to None leaves the decision open.
                    if (previousDatatype != selection.Datatype)
                    {
                        rebuildPages = true;
                    }
                    else if (selection.Datatype != eDatatypes.None)
                    {
                        rebuildPages = false;
                    }
                }
            }

            if (rebuildPages == null)
            {
                // Open cases are a repeated selection, a null new selection, or a None datatype
                // kept. These rebuild only when more than one page is present.
                rebuildPages = _lazyTabControl.Pages != null && _lazyTabControl.Pages.Count > 1;
            }

            if (rebuildPages.Value)
            {
                UnloadPages();
                _lazyTabControl.Pages.Clear();

                _selection = selection;

                // Selections with no details flag, and routes, get pages chosen by datatype. Other
                // selections get pages chosen by flag values 16, 32 and 64.
                if (selection != null && (!selection.HasAnyDetailsFlag() || selection.IsRoutes))
                {
                    // GpsOnline gets no InfoControl. It gets a GpsOnlineControl only when it
                    // cannot have links.
                    if (selection.Datatype != eDatatypes.GpsOnline)
                    {
                        _lazyTabControl.Pages.Add(new InfoControl(this));
                    }

                    if (selection.CanHaveLinks)
                    {
                        _lazyTabControl.Pages.Add(new LinksControl(this));
                    }
                    else if (selection.Datatype == eDatatypes.GpsOnline)
                    {
                        _lazyTabControl.Pages.Add(new GpsOnlineControl(this));
                    }

                    if (selection.Datatype == eDatatypes.Mark ||
                        selection.Datatype == eDatatypes.Area ||
                        selection.Datatype == eDatatypes.Line ||
                        selection.Datatype == eDatatypes.Route ||
                        selection.Datatype == eDatatypes.Track ||
                        selection.Datatype == eDatatypes.Photo ||
                        selection.Datatype == eDatatypes.Label)
                    {
                        _lazyTabControl.Pages.Add(new StyleControl(this));
                    }

                    if (selection.Datatype == eDatatypes.Track)
                    {
                        _lazyTabControl.Pages.Add(new XYControl(this));
                        _lazyTabControl.Pages.Add(new TrackDetailsControl(this));
                        _lazyTabControl.Pages.Add(new TrackpointsControl(this));
                    }
                    else if (selection.Datatype == eDatatypes.Route)
                    {
                        _lazyTabControl.Pages.Add(new XYControl(this));
                        _lazyTabControl.Pages.Add(new RouteControl(this));
                        _lazyTabControl.Pages.Add(new RoadbookControl(this));
                    }
                    else if (selection.Datatype == eDatatypes.Map)
                    {
                        _lazyTabControl.Pages.Add(new MapInfoPage(this));
                        _lazyTabControl.Pages.Add(new CalibrationPage(this));
                        _lazyTabControl.Pages.Add(new VectorMapStyleControl(this));
                        _lazyTabControl.Pages.Add(new MapCacheControl(this));
                        _lazyTabControl.Pages.Add(new MapLegend(this));
                    }
                    else if (selection.Datatype == eDatatypes.Mark)
                    {
                        _lazyTabControl.Pages.Add(new SharedLocationControl(this));
                    }
                    else if (selection.Datatype == eDatatypes.Drawing)
                    {
                        _lazyTabControl.Pages.Add(new DrawingDetailsControl(this));
                    }
                    else if (selection.Datatype == eDatatypes.Photo)
                    {
                        _lazyTabControl.Pages.Add(new PhotoMetaControl(this));
                        _lazyTabControl.Pages.Add(new PhotoDetailsControl(this));

                        // The first time a Photo is shown, its remembered tab is set to the last
                        // page added, PhotoDetailsControl. Any remembered index already stored is
                        // kept.
                        if (!_lastTabIndex.ContainsKey(eDatatypes.Photo))
                        {
                            _lastTabIndex.Add(eDatatypes.Photo, _lazyTabControl.Pages.Count - 1);
                        }
                    }
                }
                else if (selection != null)
                {
                    if (selection.HasFlag(16))
                    {
                        _lazyTabControl.Pages.Add(new InfoControl(this));
                    }

                    if (selection.HasFlag(32))
                    {
                        _lazyTabControl.Pages.Add(new XYControl(this));
                    }

                    if (selection.HasFlag(64))
                    {
                        _lazyTabControl.Pages.Add(new MapLegend(this));
                    }
                }

                // Each page gets its initial permission from Wj.Qjd. CalibrationPage reads
                // CalibrateMaps, and every other page reads WriteableDbs.
                foreach (var p in _lazyTabControl.Pages)
                {
                    if (p is CalibrationPage)
                        (p as LazyTabPage).AllowedInitially = Wj.Qjd.CalibrateMaps;
                    else
                        (p as LazyTabPage).AllowedInitially = Wj.Qjd.WriteableDbs;
                }
            }

            // The selection is assigned here too because the assignment inside the rebuild branch
            // is skipped when pages are kept.
            _selection = selection;
            if (_selection == null)
                return;

            // A new mark in a writable database gets a default viewmodel and category if it lacks
            // one. Its save button is then marked dirty and enabled, so it stays unsaved until the
            // user saves. All other selections call Save with false and true.
            if (_selection.IsBasicDatabaseMarkNew && _selection.IsWritable)
            {
                if (_selection.DestViewmodel == null)
                {
                    DefaultTables.AssignDefaultViewmodelAndCat(_selection);
                }

                _saveButton.Button.Status = StatusButton.eStatus.Dirty;
                _saveButton.Enabled = true;
            }
            else
            {
                Save(false, true);
            }

            RefreshDetails();
            UpdateCommands();

            // An explicitly requested tab wins. Otherwise the tab index last used for this
            // datatype is restored.
            if (selectedtab != null)
            {
                _lazyTabControl.SelectTab(selectedtab);
            }
            else if (_lastTabIndex.TryGetValue(_selection.Datatype, out int newTabIndex))
            {
                _lazyTabControl.SelectPage(newTabIndex);
            }

            // The current tab is recorded for this datatype, so the next selection of the same
            // type reopens it.
            if (_lazyTabControl.SelectedIndex > -1)
            {
                _lastTabIndex[_selection.Datatype] = _lazyTabControl.SelectedIndex;
            }

            // Removing the handler before adding it keeps it from being attached twice, whether or
            // not it was detached earlier.
            _lazyTabControl.SelectedIndexChanged -= LazyTabControl_SelectedIndexChanged;
            _lazyTabControl.SelectedIndexChanged += LazyTabControl_SelectedIndexChanged;
        }
    }
}

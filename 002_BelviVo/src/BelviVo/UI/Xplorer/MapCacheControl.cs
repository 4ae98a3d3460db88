/*
 * Shows, for one selected map item, how that map uses its tile cache, lets the user inspect, clear
 * or copy the cache file, and prefetches tiles into it. Refresh reads the single selected map item
 * and the active map, and restores the cache-mode picker without firing its handler. It then
 * updates which controls are enabled, asks the active map for the item's cache layer and
 * recomputes the tile list. CollectTilesAsync writes the shared _tiles, z2_prev and _canDownload,
 * and the fill button reads them and downloads only when they allow it. GenerateContent builds the
 * controls, so it must run before Refresh, which uses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Settings;
using LanraVia.Maps;
using System.Threading.Tasks;
using SylaNor.Maps.Source;
using LanraVia.Tiles;
using SylaNor.Maps;
using static LanraVia.HelperX;


namespace BelviVo.UI.Xplorer
{
    public partial class MapCacheControl : LazyTabPage, IDetails
    {
        /// <summary>
        /// Owning details view; its selection supplies the map item and its Save persists a changed
        /// cache mode.
        /// </summary>
        DetailsControl _details;
        /// <summary>
        /// Set by Refresh from the selection; null unless exactly one map item is selected.
        /// </summary>
        LanraVia.Db.MapItem _map;
        /// <summary>
        /// Values start at 1 because the integer is stored in settings, where 0 means unset, and is
        /// passed to GetTiles as the region selector.
        /// </summary>
        enum RegionToCache
        {
            CurrentMapDetail=1,
            AroundLoadedTracksRoutesWps=2,
            AroundWPsRwps=3
        }
        OptionPicker<RegionToCache> pickRegion;
        /// <summary>
        /// Cache mode 1 to 4; RefreshControls treats values above 2 as modes that keep a cache.
        /// </summary>
        OptionPicker<int> pickCache; 
        LabelNumericStepper stepperMinLevel, stepperMaxLevel, stepperRadius;
        ReportProgressControl _progress;
        Label _cacheinfoLabel;
        Button _startcachefillButton, _checkcachefillButton, _cacheinfoButton, _deletecacheButton;
        GroupBox grpFillCache, grpCacheInfo;
        BelviVo.UI.Maps.MapControlWithToolbar _activeMap;
        /// <summary>
        /// Cache layer returned by the active map for the selected item; null when Refresh has
        /// cleared it and no layer came back.
        /// </summary>
        LanraVia.Tiles.ICacheLayer _mapLayer;


        /// <summary>
        /// Tiles computed by CollectTilesAsync and downloaded by the fill button.
        /// </summary>
        List<WebTile> _tiles;
        /// <summary>
        /// Max zoom of the last computed tile list, used to predict whether raising the zoom would
        /// exceed the tile cap.
        /// </summary>
        int z2_prev;
        /// <summary>
        /// True only after a tile count was computed that is above zero and under the cap; the fill
        /// button checks it.
        /// </summary>
        bool _canDownload;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void LazyLoad()
        {
            // Refresh returns early while NeedLazyLoad is set, so the base load must come first.
            base.LazyLoad();
            Refresh();
        }

        /// <summary>
        /// No toolbar commands; a new empty list is returned on each access.
        /// </summary>
        List<Command> IDetails.ToolbarCommands { get => new List<Command>(); }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            if (NeedLazyLoad) return;
            _mapLayer = null;
            _map = _details._selection.IsSingle ? _details._selection.MarkFirstItem as LanraVia.Db.MapItem : null;
            _activeMap = QvxApp.MapsManager.Active;
            // The handler is detached while the picker is set from the model, so loading a value
            // does not trigger a save and refresh.
            pickCache.OnNewValue -= PickCache_OnNewValue;
            pickCache.SelectedItem = _map.CacheModeOptionPicker;
            pickCache.OnNewValue += PickCache_OnNewValue;
            RefreshControls();
            LoadMapLayerControl();
            // Not awaited; the tile count is computed while Refresh returns.
            CollectTilesAsync();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveChanges(ref LanraVia.Db.WhatsChanging all)
        {
            if (NeedLazyLoad) return;
            // Only the cache mode is written back to the map item.
            _map.CacheModeOptionPicker = pickCache.SelectedItem;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void LoadMapLayerControl()
        {
            try
            {
                // The result of the command is kept only if it is an ICacheLayer. An exception,
                // including a null active map, leaves the previous value, which Refresh clears
                // beforehand.
                _mapLayer = _activeMap._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.ScrollCursorIntoView, _details._selection.MarkExFirstItem) as ICacheLayer;
            }
            catch (Exception )
            {
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void _deletecacheButton_Click(object sender, EventArgs e)
        {
            LoadMapLayerControl();
            // The cache is not deleted while the active map has a layer for this item; a warning
            // is shown instead.
            if (_mapLayer != null)
            {
                Helper.Message(Wj.SJ0.Q903(146472), MessageBoxType.Warning);
                return;
            }
            try
            {
                string fcache = QvxApp.DatabaseFactory.GetTileCacheName(_map);
                // With no cache file there is nothing to delete; the label says so and no dialog
                // appears.
                if (!QvxApp.FileOperations.FileExists(fcache))
                {
                    _cacheinfoLabel.Text = Wj.SJ0.Q903(146686);
                    return;
                }
                // The confirmation shows the clear-cache text followed by the file path; Cancel
                // leaves the file alone.
                if (!Helper.MessageBoxShowOkCancel(LanraVia.Localization.AppResources.TextClearCache + Wj.SJ0.Q903(1692) + fcache, null, MessageBoxDefaultButton.OK)) return;
                var conn = LanraVia.Db.FileEx.Create(fcache, QvxApp.DatabaseFactory);
                // If the delete reports failure, the label is left unchanged.
                if (!QvxApp.DatabaseFactory.DeleteDbs(conn)) return;
                _cacheinfoLabel.Text = Wj.SJ0.Q903(146668);
            }
            catch (Exception ex)
            {
                // Any failure is shown in the info label rather than raised.
                _cacheinfoLabel.Text = CreateExeptionMessage(ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void _cacheinfoButton_Click(object sender, EventArgs e)
        {
            try
            {
                var tilecache = QvxApp.DatabaseFactory.GetTileCache(_map);
                // The info text differs for online POI layers.
                _cacheinfoLabel.Text = SylaNor.Maps.Source.QvmdbCacheTileReader.GetFileInfo(tilecache, _map.IsOnlinePoiLayer);
            }
            catch (Exception ex)
            {
                _cacheinfoLabel.Text = CreateExeptionMessage(ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void _datacacheButton_Click(object sender, EventArgs e)
        {
            // Places the cache database file on the copy-paste selection as a copy action, then
            // tells the user.
            LanraVia.Db.CopyPasteSelections.Init(LanraVia.Db.FileEx.Create(QvxApp.DatabaseFactory.GetTileCache(_map).GetConenction().DatabasePath, QvxApp.DatabaseFactory), LanraVia.DragDrop.DropAction.Copy);
            Helper.Message(Wj.SJ0.Q903(146736), MessageBoxType.Information);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PickCache_OnNewValue(int item)
        {
            // The new cache mode is saved at once, then enabled states are rebuilt because they
            // depend on it.
            _details.Save(true, true);
            RefreshControls();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void _checkcachefillButton_Click(object sender, EventArgs e)
        {
            await CollectTilesAsync();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void _startmapcachefillButton_Click(object sender, EventArgs e)
        {
            // Filling needs a live cache layer, a non-empty tile list and a positive check by
            // CollectTilesAsync.
            LoadMapLayerControl();
            if (_mapLayer == null) return;
            if (_tiles.Count == 0) return;
            if (!_canDownload) return;
            async Task BusyAsync()
            {
                // Downloading runs on the thread pool via Task.Run, with progress going to the
                // progress control.
                var mapsource = _mapLayer as SylaNor.Maps.Source.MercatorTileMapSource;
                await mapsource.Fill(_tiles, _progress.ReportProgress);
            }
            await Task.Run(BusyAsync);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void RefreshControls()
        {
            LoadMapLayerControl();
            _cacheinfoLabel.Text = "";
            // Online POI layers have no fill group at all.
            grpFillCache.Visible = !_map.IsOnlinePoiLayer;
            if (_map.IsOnlinePoiLayer)
            {
                grpFillCache.Enabled = false;
            }
            else if (pickCache.SelectedItem < 3)
            {
                // Modes 1 and 2 keep no cache, so filling is disabled and the reason is shown.
                _cacheinfoLabel.Text = Wj.SJ0.Q903(146918);
                grpFillCache.Enabled = false;
            }
            else if (_mapLayer == null)
            {
                // A caching mode is set but the active map returned no cache layer for this item.
                _cacheinfoLabel.Text = Wj.SJ0.Q903(146968);
                grpFillCache.Enabled = false;
            }
            else
            {
                grpFillCache.Enabled = true;
            }
            // Cache details and clearing apply only to modes 3 and 4.
            _cacheinfoButton.Enabled = pickCache.SelectedItem > 2;
            _deletecacheButton.Enabled = pickCache.SelectedItem > 2;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async Task CollectTilesAsync()
        {
            // RefreshControls sets the group's Enabled state; while it is disabled nothing is
            // recomputed and _canDownload keeps its value.
            if (!grpFillCache.Enabled) return;

            bool limitreached = false;
            int maxtilestoload = 10_000;
            try
            {
                LoadMapLayerControl();
                // Filling is blocked while the count is recomputed; the finally block enables it
                // again if allowed.
                _startcachefillButton.Enabled = false;
                _canDownload = false;
                // This return still runs the finally block, which reports and allows downloading
                // based on the earlier _tiles list.
                if (_mapLayer == null) return;

                // The steppers may be set in either order; min 8 and max 2 give levels 2 to 8.
                int minz = (int)Math.Min(stepperMinLevel.Value, stepperMaxLevel.Value);
                int maxz = (int)Math.Max(stepperMinLevel.Value, stepperMaxLevel.Value);

                int radius = (int)stepperRadius.Value;

                int r = (int)pickRegion.SelectedItem;
                // Each extra zoom level roughly quadruples the tiles. If the max zoom went up and
                // the last list was already above a quarter of the cap (2,600 × 4 = 10,400 >
                // 10,000), computing is skipped and the limit is reported. z2_prev then keeps its
                // old value.
                if (maxz > z2_prev && _tiles != null && _tiles.Count * 4 > maxtilestoload)
                {
                    limitreached = true;
                }
                else
                {
                    z2_prev = maxz;
                    SylaNor.Maps.Source.MercatorTileMapSource mapsource = _mapLayer as SylaNor.Maps.Source.MercatorTileMapSource;
                    // GetTiles receives the region as its integer value, the radius, a progress
                    // callback and the cap, and sets limitreached. If the layer is not a
                    // MercatorTileMapSource, _tiles becomes null.
                    _tiles = mapsource?.GetTiles(minz, maxz, radius, r, _progress.ReportProgress, out limitreached, maxtilestoload);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after normal completion, the early return and swallowed exceptions, so the
                // status and button state are always refreshed.
                if (limitreached)
                {
                    // Over the cap, the cap is reported and downloading is refused.
                    _progress.ReportProgress(string.Format(LanraVia.Localization.AppResources.CacheFillLimit, maxtilestoload), LanraVia.eReportStatus.Working);
                    _canDownload = false;
                }
                else
                {
                    // A null list counts as zero tiles, which keeps downloading disabled.
                    _progress.ReportProgress(string.Format(LanraVia.Localization.AppResources.CacheTilesToLoad, _tiles?.Count ?? 0), LanraVia.eReportStatus.Working);
                    _canDownload = (_tiles?.Count ?? 0) > 0;
                }
                _startcachefillButton.Enabled = _canDownload;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Control GenerateContent()
        {
            int labelwidth = 60;
            int stepperwidth = 80;
            int pickerwidth = 200;

            var  tab=  new TableLayout { Spacing = new Eto.Drawing.Size(3, 3) };

            stepperMinLevel = new LabelNumericStepper("min zoom level", 2, 2, 18, 1, labelwidth, stepperwidth);
            stepperMaxLevel = new LabelNumericStepper("max zoom level", 8, 2, 18, 1, labelwidth, stepperwidth);
            stepperRadius = new LabelNumericStepper("collect tiles to around (m)", 1000, 0, 1_000_000, 1000, labelwidth, stepperwidth);

            // Any change to the zoom levels or the radius recomputes the tile list.
            stepperMinLevel.OnNewValue += async (Control sender) =>
            {
                await CollectTilesAsync();
            };
            stepperMaxLevel.OnNewValue += async (Control sender) =>
            {
                await CollectTilesAsync();
            };
            stepperRadius.OnNewValue += async (Control sender) =>
            {
                await CollectTilesAsync();
            };

            _progress = new ReportProgressControl(false, true, false);

            _startcachefillButton = new QvxUILight.Calc.Button() { Text = "Fill cache" };
            _startcachefillButton.Click += _startmapcachefillButton_Click;

            _checkcachefillButton = new QvxUILight.Calc.Button() { Text = "check cache fill pattern" };
            _checkcachefillButton.Click += _checkcachefillButton_Click;

            pickRegion = new OptionPicker<RegionToCache>("region to cache", labelwidth, pickerwidth, 0)
            {
                ValueLabels = new List<string>() { "around current map", "around loaded tracks, routes, wps", "around mapwps and rwps" },
                Values = new List<RegionToCache>() { RegionToCache.CurrentMapDetail, RegionToCache.AroundLoadedTracksRoutesWps, RegionToCache.AroundWPsRwps }
            };
            pickRegion.OnNewValue += async (r) =>
            {
                // The radius only applies to regions around items, not to the current map view.
                stepperRadius.Enabled = r != RegionToCache.CurrentMapDetail;
                // The chosen region is stored in settings so the next control starts with it.
                QvxApp.Settings.Maps.RegionToCache = (int)r;
                // Setting SelectedItem below fires this handler before grpFillCache exists; the
                // null check keeps CollectTilesAsync from running then.
                if (grpFillCache != null) await CollectTilesAsync();
            };

            // 0 means the setting was never stored, so it defaults to CurrentMapDetail.
            if (QvxApp.Settings.Maps.RegionToCache == 0)
            {
                QvxApp.Settings.Maps.RegionToCache = 1;
            }

            pickRegion.SelectedItem = (RegionToCache)QvxApp.Settings.Maps.RegionToCache;

            grpFillCache = new GroupBox()
            {
                Text = AppResources.TextCacheFill,
                Content = new StackLayout
                {
                    Orientation = Orientation.Vertical,
                    Items = { pickRegion, stepperMinLevel, stepperMaxLevel, stepperRadius, StandardLayouts.CenterVertical(new[] { _startcachefillButton, null }), _progress },
                    Padding = 6,
                    Spacing = 3
                }
            };

            // Values 1 to 4 match the four labels in order; the thresholds in RefreshControls
            // depend on this order.
            pickCache = new OptionPicker<int>(Wj.SJ0.Q903(144206), labelwidth, pickerwidth, 0)
            {
                ValueLabels = new List<string>() { AppResources.ParameterMapAutorefresh, AppResources.ParameterServerOnly, AppResources.ParameterCacheServer, AppResources.ParameterCacheOnly },
                Values = new List<int>() { 1, 2, 3, 4 }
            };

            _cacheinfoButton = new QvxUILight.Calc.Button() { Text = "Cache fill details" };
            _cacheinfoButton.Click += _cacheinfoButton_Click;

            _cacheinfoLabel = new Label() { Wrap = WrapMode.Word };

            _deletecacheButton = new QvxUILight.Calc.Button() { Text = LanraVia.Localization.AppResources.TextClearCache + "..." };
            _deletecacheButton.Click += _deletecacheButton_Click;

            var datacacheButton = new QvxUILight.Calc.Button() { Text = Wj.SJ0.Q903(147210) };
            datacacheButton.Click += _datacacheButton_Click;

            grpCacheInfo = new GroupBox { Text = "Cache information" };
            grpCacheInfo.Content = new StackLayout { Orientation = Orientation.Vertical, Items = { pickCache, StandardLayouts.CenterVertical(_cacheinfoButton, _deletecacheButton, 6), _cacheinfoLabel }, Padding = 6, Spacing = 3 };

            // Cache information goes above the fill group.
            tab.Rows.Add(grpCacheInfo);
            tab.Rows.Add(grpFillCache);

            tab.Rows.Add(null); // trick to set the button to the bottom (or the left))

            return tab;

        }
    }
}

/*
 * Menu and command handlers for CommandManager. They route UI actions to tool forms, the map
 * render loop, the explorer info dialogs and mark saving. The handlers with (object, EventArgs)
 * signatures act on state held elsewhere in the class: the current Selection, the focussed control
 * and the active map and explorer instances. Saving goes through RaiseEventAndSave, which raises
 * BeforeSave on ActionMarkEx items before writing, and then refreshes the active controls on the
 * UI thread. Extra listeners are kept in _moreUpdater, and each listener appears there at most
 * once.
 */
using Eto.Forms;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using BelviVo.Native;
using BelviVo.UI;
using SylaNor.Elevation;
using SylaNor.Maps.World;
using QvxWpIface;
using QvxWpIface.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SylaNor.Marks;
using BelviVo.UI.Maps;
using BelviVo;
using BelviVo.UI.Xplorer;
using Wj;

namespace BelviVo.UI
{
    public partial class CommandManager : IMessageListener
    {
        void ProcessSelection(object a, EventArgs b)
        {
            // The current Selection is handed to RunWithSelection, with AfterSelectionProcessed as
            // the action to run afterwards.
            Action action = AfterSelectionProcessed;

            RunWithSelection(Selection, action);
        }

        async void OpenCoorConverter(object sender, EventArgs e)
        {
            await Application.Instance.GetOpenInstanceAsync<ToolsCoorConverterForm>();

            // The ShowConverter notification is sent only after the await has returned the open
            // converter form instance.
            Application.Instance.UpdateListenersOfType(UpdateNotificationType.ShowConverter);
        }

        async void SelectOriginOfLocationFinder(object a, EventArgs b)
        {
            await SelectOriginOfLocationFinderWithRunningFindLocationsJobs();
        }

        public void ShowInfoBoxView(string message)
        {
            try
            {
                // Failures while starting the info process are caught and shown with the full
                // exception text, so they do not reach the caller.
                FileSystem.StartInfoProcessWithErrorWithoutCL(message);
            }
            catch (Exception ex)
            {
                Helper.Message(ex.ToString(), MessageBoxType.Error);
            }
        }

        /// <summary>
        /// Shows the file or folder selected in its folder in the file manager.
        /// </summary>
        public void ShowOnDisc(string path)
        {
            try
            {
                FileSystem.OpenFileLocation(path);
            }
            catch (Exception ex)
            {
                // Only the exception message is shown here, unlike ShowInfoBoxView, which shows
                // the whole exception text.
                Helper.Message(ex.Message, MessageBoxType.Error);
            }
        }

        async void OpenElevationSeaLevelMap(object a, EventArgs b)
        {
            await Application.Instance.GetOpenInstanceAsync<ColorRangeSeaForm>();
        }

        void CopyFocussedControl(object a, EventArgs b)
        {
            // The focused element picks the cast: the selected element copies _acticveControl as a
            // GridView, and the expanded element copies it as a TreeGridView. With any other
            // focus, nothing is copied.
            if (_focussedControl == SelectionCreator.SelectedElement)
            {
                CopyActiveControl(_acticveControl as GridView, -1, -1);

                return;
            }

            if (_focussedControl == SelectionCreator.ExpandedElemnt)
            {
                CopyActiveControl(_acticveControl as TreeGridView, -1, -1);

                return;
            }
        }

        void ShowInfoOfSelection(object a, EventArgs b)
        {
            // Info is loaded lazily, only when it is missing, before the dialog opens.
            if (Selection.Info == null)
            {
                Selection.LoadInfo();
            }

            ShowInfoDialog(a, b);
        }

        void ShowInfoDialog(object a, EventArgs b)
        {
            // Cases are checked in this order. An internal layer is prepared and shown directly. A
            // map-focused selection that has a parent shows the parent's details, with
            // OnParentInfoShown as the callback. Anything else shows the selection itself.
            if (Selection.IsInternalLayer)
            {
                Selection.PrepareInternalLayer();

                QvxApp.XplorerManager.InfoDialogs.CreateDetail(Selection, null, null, null, null, null, null);

                return;
            }

            if (_focussedControl == SelectionCreator.MapElement && Selection.HasParent)
            {
                Action<Selection> onparentinfo = OnParentInfoShown;

                Selection parent = Selection.GetParentSelection();

                QvxApp.XplorerManager.InfoDialogs.CreateDetail(parent, onparentinfo, null, null, null, null, null);

                return;
            }

            QvxApp.XplorerManager.InfoDialogs.CreateDetail(Selection, null, null, null, null, null, null);
        }

        bool FocussedControlIsXplorer
        {
            get
            {
                // True when focus is on any of the three explorer elements: expanded, selected or
                // list.
                if (_focussedControl == SelectionCreator.ExpandedElemnt || _focussedControl == SelectionCreator.SelectedElement)
                {
                    return true;
                }

                return _focussedControl == SelectionCreator.ListElement;
            }
        }

        void RedrawAllTiles(object a, EventArgs b)
        {
            // Both flags go in a single notification, so visible tiles are updated and every tile
            // is redrawn.
            QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.UpdateVisibleTiles | eRenderLoopFlags.RedrawAllTiles);
        }

        void QuickRefreshMap(object a, EventArgs b)
        {
            QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.QRefresh);
        }

        async void ShowLastRouteDirections(object a, EventArgs b)
        {
            await RouteShowLastRouteDirections();
        }

        void ZoomToAllLoadedMarks(object a, EventArgs b)
        {
            MapControlWithToolbar mapcontrol = QvxApp.MapsManager.ActiveInstance;

            // With no active map, the null-conditional makes marks null. The Selection is still
            // built from it, but zooming below is skipped.
            List<IMarkEx> marks = mapcontrol?._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.AllMarks);

            Selection selection = new Selection(marks);

            MapControlWithToolbar activemapcontrol = QvxApp.MapsManager.ActiveInstance;

            if (activemapcontrol != null)
            {
                activemapcontrol._mapControlQvm3.ZoomTo(selection);
            }
        }

        void ShowSelectionOnMap(object a, EventArgs b)
        {
            // The selection is made visible in the marks display even when no map is active; only
            // the zoom depends on an active map.
            MarksDisplay.Instance.MakeVisible(Selection);

            MapControlWithToolbar mapcontrol = QvxApp.MapsManager.ActiveInstance;

            if (mapcontrol != null)
            {
                mapcontrol._mapControlQvm3.ZoomTo(Selection);
            }
        }

        public void AddUpdater(IMessageListener updater)
        {
            // The Contains check keeps duplicates out. RemoveUpdater likewise ignores a listener
            // that was never added.
            if (!_moreUpdater.Contains(updater))
            {
                _moreUpdater.Add(updater);
            }
        }

        public void RemoveUpdater(IMessageListener updater)
        {
            if (_moreUpdater.Contains(updater))
            {
                _moreUpdater.Remove(updater);
            }
        }

        public async Task UpdateAfterDelete(Selection selection)
        {
            // The work is queued on the UI thread with AsyncInvoke, so this method returns before
            // the info dialogs, explorer and map have handled the deletion.
            Application.Instance.AsyncInvoke(delegate
            {
                QvxApp.XplorerManager.InfoDialogs.UpdateAfterDelete(selection);

                QvxApp.XplorerManager.ActiveInstance?.UpdateAfterDelete(selection);

                QvxApp.MapsManager.ActiveInstance?.UpdateAfterDelete(selection);

                QvxApp.XplorerManager.InfoDialogs.UpdateAfterDelete(selection);
            });
        }

        public async Task UpdateAfterUnitsChange()
        {
            await UpdateAllAfterUnitsChange();
        }

        /// <summary>
        /// Runs the BeforeSave event first, and only for ActionMarkEx items, so handlers can change
        /// the item before it is written.
        /// </summary>
        public async Task RaiseEventAndSave(IMarkEx markex, ReportProgressDelegate progress, bool save = true)
        {
            // For any item that is not an ActionMarkEx, the cast yields null and
            // Task.CompletedTask is awaited, so only the save runs. With save set to false, only
            // the event is raised.
            await ((markex as ActionMarkEx)?.RaiseEvent(LanraVia.Diagnose.EventType.BeforeSave, progress) ?? Task.CompletedTask);

            if (save)
            {
                await markex.Save(false);
            }
        }

        public async Task CombineSelection(Selection selection)
        {
            // Items are combined using XDisplay.AllObjectsSortedByAscenConst, and listeners are
            // then told that the content changed.
            await selection.CombineDataItem(XDisplay.AllObjectsSortedByAscenConst);

            UpdateAfterChange(selection, null, WhatsChanging.Content);
        }

        public async void SaveMarkEx(IMarkEx markex, bool fullsavenotrequired = false, bool forcefullsave = false)
        {
            try
            {
                // The quick path runs only for forcefullsave false and fullsavenotrequired true.
                // It saves without progress and then refreshes. For example, (false, true) takes
                // the quick path, while (true, true) and (false, false) both take the progress
                // path below.
                if (!forcefullsave)
                {
                    if (fullsavenotrequired)
                    {
                        await RaiseEventAndSave(markex, null);

                        Application.Instance.AsyncInvoke(delegate
                        {
                            RefreshDataOfActiveControls(new Selection(markex));
                        });

                        return;
                    }
                }

                bool reportdone = false;

                // The progress shows in the main window only when the save reports a message, and
                // reportdone records that, so the progress is cleared only when this save showed it.
                ReportProgressDelegate progress = delegate (string message, eReportStatus status, int percent)
                {
                    if (message != null)
                    {
                        string text = Path.GetFileName(markex.Path);

                        // Only the file name of markex.Path is shown; the message text passed in
                        // by the save is not displayed.
                        QvxApp.MainWindow.ReportProgress($"Saving {text}.", status, percent);

                        reportdone = true;
                    }
                    // The delegate returns true on every call, whether or not a message was given.
                    return true;
                };

                await RaiseEventAndSave(markex, progress);

                Application.Instance.AsyncInvoke(delegate
                {
                    RefreshDataOfActiveControls(new Selection(markex));
                });

                // reportdone is set by the progress callback during the awaited save, so by this
                // point it shows whether any message was reported.
                if (reportdone)
                {
                    QvxApp.MainWindow.ReportProgress("", eReportStatus.Clear);
                }
            }
            catch (Exception exception)
            {
                // Exceptions from the event or the save are caught here because an async void
                // method has no caller that could observe them.
                Helper.Message(exception.ToString(), MessageBoxType.Error);
            }
        }

        public void SaveAndShowMarkEx(IMarkEx markex)
        {
            // Details are shown first. Save(true) is not awaited, so the map addition that follows
            // does not wait for the save.
            QvxApp.XplorerManager.InfoDialogs.ShowDetails(markex);

            markex.Save(true);

            // Invoke runs the addition on the UI thread and only adds the mark to the current map,
            // with the JustAddToMapCurrent parameter.
            Application.Instance.Invoke(() => QvxApp.MapsManager.ActiveInstance?.AddSelectionNow(new Selection(markex), BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent));
        }

        public async Task FillElevation(Selection selection)
        {
            // Elevation is filled and the file written before the explorer is told of an Elevation
            // change; only the active explorer is notified, not the map.
            await ElevationEio.GetElevationFillMarkAndThenWriteFile(selection, null);

            QvxApp.XplorerManager.ActiveInstance?.UpdateAfterChange(selection, null, WhatsChanging.Elevation);
        }

        void OpenElevationLogViewerClick(object a, EventArgs b)
        {
            // These Click handlers only forward their arguments to the matching methods.
            OpenElevationLogViewer(a, b);
        }

        void OpenMapsModifyWmsBoundingBoxClick(object a, EventArgs b)
        {
            OpenMapsModifyWmsBoundingBox(a, b);
        }

        void GetIndirectElevationClick(object a, EventArgs b)
        {
            GetIndirectElevation(a, b);
        }
    }
}

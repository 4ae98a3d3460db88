/*
 * Runs the location manager's background loop and the menu actions that start navigation,
 * alongside thin static wrappers around menu, dashboard, status, navigation and power-mode
 * members. CalculateLoop reads the shared _runLoopFlags on each pass. Quit or stop ends the loop,
 * UpdateUI refreshes the location and its display, and NeedDevice tries to obtain a GPS source.
 * When nothing is pending, the loop blocks on _signalLoop until it is signalled. The two
 * navigation handlers either build a waypoint from the active map's cursor or take the current
 * selection, then hand it to NaviManagerCreate.
 */
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Gps;
using LanraVia.Maps;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps.Dashboard;
using System;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using BelviVo.UI.Xplorer;
using Eto.Forms;
using BelviVo.Gps;
using static BelviVo.UI.StatusButton;
using Microsoft.Win32;
using Eto;


namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        /// <summary>
        /// Each wrapper below forwards one member access or call unchanged, and NoInlining keeps
        /// each as its own method that the JIT does not fold into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ShowContextMenu(ContextMenuEx contextMenuEx, Control ctrl)
        {
            contextMenuEx.Show(ctrl);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AddMenuItem(MenuItemCollection menuItemCollection, MenuItem menuItem)
        {
            menuItemCollection.Add(menuItem);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object AddCommand(MenuItemCollection menuItemCollection, Command exit, int idx)
        {
            return menuItemCollection.Add(exit, idx);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object GetXplorerManager()
        {
            return QvxApp.XplorerManager;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object GetInfoDialogs(XplorerManager xplorerManager)
        {
            return xplorerManager.InfoDialogs;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool GetIsNavigating(NaviManager naviManager)
        {
            return naviManager.IsNavigating;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void StartNavigationService(NaviManager naviManager, object rtb)
        {
            naviManager.Xgn(rtb);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Microsoft.Win32.PowerModes GetPowerMode(PowerModeChangedEventArgs powerModeChangedEventArgs)
        {
            return powerModeChangedEventArgs.Mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetShowGpsCurrent(MapWindowDashboard mapWindowDashboard, bool v)
        {
            mapWindowDashboard.ShowGpsCurrent = v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetShowNaviInstructions(MapWindowDashboard mapWindowDashboard, bool v)
        {
            mapWindowDashboard.ShowNaviInstructions = v;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool GetShowGpsCurrent(MapWindowDashboard mapWindowDashboard)
        {
            return mapWindowDashboard.ShowGpsCurrent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool GetShowNaviInstructions(MapWindowDashboard mapWindowDashboard)
        {
            return mapWindowDashboard.ShowNaviInstructions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static object GetStatusButton(StatusButtonEx statusButtonEx)
        {
            return statusButtonEx.Button;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetStatus(StatusButton statusButton, eStatus status)
        {
            statusButton.Status = status;
        }

        /// <summary>
        /// The method is async void, so the empty catch is what stops a failure while building the
        /// waypoint or navigating from escaping; such errors are dropped without notice.
        /// </summary>
        private async void CalculateAndShowRoute()
        {
            try
            {
                var wp = QvxApp.MapsManager.Active._mapControlQvm3.CursorLocation.ToWp("Navigation end");
                DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.MyLocation, wp);
                await NaviManagerCreate.NavigateToAsync(new WaypointEx(wp, null), false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same pattern as CalculateAndShowRoute, but the target is the first marked
        /// item of the current selection, and errors are likewise swallowed.
        /// </summary>
        private async void NavigateToSelection()
        {
            try
            {
                await NaviManagerCreate.NavigateToAsync(QvxApp.CommandManager.Selection.MarkExFirstItem, false);
            }
            catch (Exception)
            {
            }
        }

        private async Task CalculateLoop()
        {
            while (_isRunning)
            {
                // QuitApp is tested first, so if QuitApp and Stop are both set, the loop ends
                // without stopping the source or clearing map locations. The rest of this pass
                // still runs.
                if (_runLoopFlags.HasFlag(RunLoopFlags.QuitApp))
                    _isRunning = false;
                else if (_runLoopFlags.HasFlag(RunLoopFlags.Stop))
                {
                    StopLocationSource();
                    _isRunning = false;
                    _hasLocation = false;
                    // Replacing every flag with UpdateUI discards other pending requests and makes
                    // the check below refresh the UI in this same pass, so maps show no location
                    // before the loop exits.
                    _runLoopFlags = RunLoopFlags.UpdateUI;
                    // Clears the marker on every map, not only the active one.
                    foreach (var mapControl in QvxApp.MapsManager)
                        mapControl._mapControlQvm3.MyLocation = null;
                }

                if (TakeRunLoopFlag(RunLoopFlags.UpdateUI))
                {
                    UpdateLocation();
                    UpdatePositionUI();
                }

                if (TakeRunLoopFlag(RunLoopFlags.NeedDevice))
                {
                    if (_gps == null)
                        await SwitchForPositioning();
                    // If switching still yielded no device, a delayed restart is queued on the
                    // thread pool without being awaited, and the loop carries on at once.
                    if (_gps == null)
                        Task.Run(new Action(RestartRunLoopDelayed));
                }

                // Waits only when nothing is pending; otherwise the loop repeats immediately.
                // WaitOne blocks the thread running this pass until _signalLoop is set.
                if (_isRunning && _runLoopFlags == 0)
                    _signalLoop.WaitOne();
            }
        }
    }
}

/*
 * Part of MyLocationManager that routes device, settings, navigation and command events to their
 * handlers, and keeps the dashboard and GPS status button in step with the running state. Stopping
 * the GPS first stops any navigation, and a refused stop leaves the run loop untouched.
 */
using System;
using System.Threading;
using LanraVia.Db;
using LanraVia.Gps;
using BelviVo.UI;
using BelviVo.UI.Maps;

namespace BelviVo.Gps;

public partial class MyLocationManager
{
    // --------------------------------------------
    // event handling
    // --------------------------------------------

    private void OnDeviceChanged(object sender, EventArgs e)
    {
        HandleDeviceChanged(sender, e);
    }

    private void OnSettingsChanged(object sender, EventArgs e)
    {
        HandleSettingsChanged(sender, e);
    }

    private void OnNaviStarted(object sender, EventArgs e)
    {
        HandleNaviStarted(sender, e);
    }

    private void OnNaviStopped(object sender, EventArgs e)
    {
        HandleNaviStopped(sender, e);
    }

    private void OnGpsCommandExecuted(object sender, EventArgs e)
    {
        GpsStatusButton_Click(sender, e);
    }

    private void OnCenterCommandExecuted(object sender, EventArgs e)
    {
        RefreshLocation_Click(sender, e);
    }

    private void OnRefreshRequested(object sender, EventArgs e)
    {
        Refresh();
    }

    private void OnStopGps(object sender, EventArgs e)
    {
        // While navigating, navigation is stopped first; if StopNavigation returns false, the
        // method returns and the run loop gets no Stop.
        if (IsNavigating && !_naviManager.StopNavigation(""))
            return;

        RunLoop(RunLoopFlags.UpdateUI | RunLoopFlags.Stop);
    }

    // --------------------------------------------
    // private members
    // --------------------------------------------

    private void RestartRunLoopDelayed()
    {
        // Blocks the calling thread for 5000 ms before asking the run loop for a device again.
        Thread.Sleep(5000);
        RunLoop(RunLoopFlags.NeedDevice | RunLoopFlags.UpdateUI);
    }

    private bool IsResumeGps(IGpsDataProvider provider)
    {
        // Providers match by Name, not by reference; each cast throws if that provider isn't an
        // IExternalDataProvider.
        return ((IExternalDataProvider)provider).Name == ((IExternalDataProvider)_resumeGps).Name;
    }

    private void UpdatePositionUI()
    {
        SetShowGpsCurrent(Dashboard, _isRunning);
        SetShowNaviInstructions(Dashboard, IsNavigating);
        // The dashboard is hidden only when neither part shows: for example, GPS stopped and not
        // navigating.
        Dashboard.Hidden = !GetShowGpsCurrent(Dashboard) && !GetShowNaviInstructions(Dashboard);

        ((MapsManager)QvxApp.MapsManager).NotifyRenderLoop(SylaNor.Maps.World.eRenderLoopFlags.Render);
    }

    /// <summary>
    /// Running with a location gives Active, running without one gives Preparing, and stopped gives
    /// Normal.
    /// </summary>
    private void UpdateGpsOnlineStatus()
    {
        // button for toggle GPS online
        if (_isRunning)
            SetButtonStatus(GetStatusButton(GpsOnlineCommand),
                HasLocation ? StatusButton.eStatus.Active : StatusButton.eStatus.Preparing);
        else
            SetButtonStatus(GetStatusButton(GpsOnlineCommand), StatusButton.eStatus.Normal);
    }
}

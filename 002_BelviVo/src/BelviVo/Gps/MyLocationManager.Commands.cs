using System;

namespace BelviVo.Gps
{
    /// <summary>
    /// The handlers of the location commands built in CreateCommands.
    /// </summary>
    public partial class MyLocationManager
    {
        private void StopGpsCommand_Execute(object sender, EventArgs e)
        {
            OnStopGps(sender, e);
        }

        /// <summary>
        /// Starts the GPS, or with the GPS running opens its menu.
        /// </summary>
        private void GpsOnlineCommand_Execute(object sender, EventArgs e)
        {
            GpsStatusButton_Click(sender, e);
        }

        /// <summary>
        /// Man over board: a waypoint at the current position.
        /// </summary>
        private void MOBCommand_Execute(object sender, EventArgs e)
        {
            CreateWaypointAtMyLocationAsync();
        }

        private void CenterLocatonCommand_Execute(object sender, EventArgs e)
        {
            RefreshLocation_Click(sender, e);
        }

        private void GpsInfosCommand_Execute(object sender, EventArgs e)
        {
            ShowGpsInfo(sender, e);
        }

        private void ActivelogInfoCommand_Execute(object sender, EventArgs e)
        {
            ViewActiveLogInfos(sender, e);
        }

        private void StartNaviCommand_Execute(object sender, EventArgs e)
        {
            StartNavi_Click(sender, e);
        }

        private void GotoCursorCommand_Execute(object sender, EventArgs e)
        {
            CalculateAndShowRoute();
        }

        private void GotoSelectionCommand_Execute(object sender, EventArgs e)
        {
            NavigateToSelection();
        }

        private void ToggleAutocenterCommand_Execute(object sender, EventArgs e)
        {
            ToggleAutocenter();
        }
    }
}

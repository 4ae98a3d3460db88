/*
 * Couples a checkable menu command to a fullscreen mode of the main window that also hides the
 * active map's toolbar. Clicking the command reapplies its checked state through SetMode. GPS code
 * calls TrySetTouchscreenmodeIfCorresponding, which runs on the UI thread and turns the mode off
 * when GPS stops, or on when GPS runs and the setting asks for it.
 */
using Eto.Forms;
using QvLoc.Resources;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using System;
using System.Diagnostics;

namespace BelviVo.Gps
{
    class Touchscreenmode
    {
        public static bool Active => TouchscreenmodeCommand.Checked;
        public static CheckCommand TouchscreenmodeCommand;

        static Touchscreenmode()
        {
            TouchscreenmodeCommand = new (new EventHandler<EventArgs>((s, e) => ChangeMode()))
            {
                MenuText = Resources7.r0758
            };
        }     

        static void ChangeMode()
        {
            SetMode(TouchscreenmodeCommand.Checked);
            return;
        }

        static void SetMode(bool turnonfullscreen)
        {
            try
            {
                QvxApp.MainWindow.Fullscreen = turnonfullscreen;

                // The toolbar is only changed when a map instance exists; with none, only
                // fullscreen and the check state change.
                if (!QvxApp.MapsManager.IsEmpty)
                    QvxApp.MapsManager.ActiveInstance.Toolbar.Visible = !turnonfullscreen;

                TouchscreenmodeCommand.Checked = turnonfullscreen;
            }
            catch (Exception e)
            {
                // Exceptions are caught here and only written to debug output.
                Debug.WriteLine("Error in SetMode: " + e);
            }

            return;
        }

        public static void TrySetTouchscreenmodeIfCorresponding(bool gpsisrunning) =>
            Application.Instance.Invoke(new TouchscreenmodeWorker(gpsisrunning).Job);
        
        private sealed class TouchscreenmodeWorker(bool gpsisrunning)
        {
            public bool gpsisrunning = gpsisrunning;

            internal void Job()
            {
                // If GPS is running and the setting is off, nothing changes, so a mode chosen by
                // hand stays.
                if (gpsisrunning is false)
                {
                    SetMode(false);
                    return;
                }

                if (QvxApp.Settings.Gps.AlwaysActivateTouchscreenmode)
                    SetMode(true);
            }
        }
    }
}

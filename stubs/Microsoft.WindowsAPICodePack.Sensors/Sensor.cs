// Device stand-in for Sensor of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Sensors):
// no sensor platform here, so a sensor is never available and never reports data.
using System;

namespace Microsoft.WindowsAPICodePack.Sensors
{
    public delegate void DataReportChangedEventHandler(Sensor sender, EventArgs e);

    public delegate void StateChangedEventHandler(Sensor sender, EventArgs e);

    public class Sensor
    {
        public SensorState State => SensorState.NotAvailable;

        public string FriendlyName { get; }

        public event DataReportChangedEventHandler DataReportChanged
        {
            add { }
            remove { }
        }

        public event StateChangedEventHandler StateChanged
        {
            add { }
            remove { }
        }
    }
}

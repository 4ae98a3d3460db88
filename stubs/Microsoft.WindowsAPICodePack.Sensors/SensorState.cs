// Replacement for SensorState of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Sensors).
namespace Microsoft.WindowsAPICodePack.Sensors
{
    public enum SensorState
    {
        Ready,
        NotAvailable,
        NoData,
        Initializing,
        AccessDenied,
        Error
    }
}

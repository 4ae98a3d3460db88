namespace LanraVia.Gps
{
    /// <summary>
    /// A device found on the computer: its name (port or path), the object it was found as and
    /// its kind.
    /// </summary>
    public interface IDevice
    {
        string Name { get; set; }

        object Source { get; set; }

        DeviceType Devicetype { get; set; }
    }
}

namespace LanraVia.Gps
{
    /// <summary>
    /// A list of GPS devices shown in the explorer.
    /// </summary>
    public interface IGpsDeviceListEx<T0, T1>
    {
        /// <summary>
        /// True while a device of the list is busy.
        /// </summary>
        bool ActivityVisible { get; }
    }
}

namespace GarXface4
{
    internal struct GpsUsbDevice
    {
    }
}

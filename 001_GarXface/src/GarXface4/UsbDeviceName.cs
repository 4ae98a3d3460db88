namespace GarXface4
{
    internal struct UsbDeviceName
    {
    }
}

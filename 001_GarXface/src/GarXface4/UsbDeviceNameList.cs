namespace GarXface4
{
    internal struct UsbDeviceNameList
    {
    }
}

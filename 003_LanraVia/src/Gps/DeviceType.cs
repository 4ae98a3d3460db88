namespace LanraVia.Gps
{
    public enum DeviceType
    {
        Com,
        Garmin,
        Iphone,
        Mtp,
        TomTomz,
        Usb_Garmin_gpx,
        Windows,
        Windows8,
        Zumo,
        location
    }
}

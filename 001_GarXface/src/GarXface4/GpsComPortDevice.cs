namespace GarXface4
{
    internal struct GpsComPortDevice
    {
    }
}

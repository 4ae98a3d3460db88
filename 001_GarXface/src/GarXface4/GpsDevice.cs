namespace GarXface4
{
    internal struct GpsDevice
    {
    }
}

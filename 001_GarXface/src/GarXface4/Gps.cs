namespace GarXface4
{
    internal struct Gps
    {
    }
}

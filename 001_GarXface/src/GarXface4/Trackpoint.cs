namespace GarXface4
{
    internal struct Trackpoint
    {
    }
}

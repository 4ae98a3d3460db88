namespace GarXface4
{
    internal struct Waypoint
    {
    }
}

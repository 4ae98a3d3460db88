namespace GarXface4
{
    internal struct WaypointList
    {
    }
}

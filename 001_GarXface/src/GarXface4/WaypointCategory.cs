namespace GarXface4
{
    internal struct WaypointCategory
    {
    }
}

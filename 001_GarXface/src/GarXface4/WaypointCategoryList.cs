namespace GarXface4
{
    internal struct WaypointCategoryList
    {
    }
}

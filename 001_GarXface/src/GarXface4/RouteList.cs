namespace GarXface4
{
    internal struct RouteList
    {
    }
}

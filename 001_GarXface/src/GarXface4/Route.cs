namespace GarXface4
{
    internal struct Route
    {
    }
}

namespace GarXface4
{
    internal struct Location
    {
    }
}

namespace GarXface4
{
    internal struct GxObject
    {
    }
}

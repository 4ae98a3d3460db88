namespace GarXface4
{
    internal struct GxList
    {
    }
}

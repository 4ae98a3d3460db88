namespace GarXface4
{
    internal struct RunDataList
    {
    }
}

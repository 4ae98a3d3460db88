namespace GarXface4
{
    internal struct LapDataList
    {
    }
}

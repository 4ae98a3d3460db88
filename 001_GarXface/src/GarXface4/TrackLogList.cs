namespace GarXface4
{
    internal struct TrackLogList
    {
    }
}

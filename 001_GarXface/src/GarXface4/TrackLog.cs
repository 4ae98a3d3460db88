namespace GarXface4
{
    internal struct TrackLog
    {
    }
}

namespace GarXface4
{
    internal struct TrackpointList
    {
    }
}

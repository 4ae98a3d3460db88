namespace LanraVia.Geo.TrackProzessor
{
    public class ToTrack
    {
    }
}

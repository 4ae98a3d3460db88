namespace LanraVia.Geo.TrackProzessor
{
    public class JoinTracksAsync
    {
    }
}

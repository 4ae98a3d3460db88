namespace LanraVia.Geo.TrackProzessor
{
    public class ToRoute
    {
    }
}

namespace LanraVia.Db
{
    public class TrackpointEx
    {
    }
}

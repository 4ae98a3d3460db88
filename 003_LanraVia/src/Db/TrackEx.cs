namespace LanraVia.Db
{
    public class TrackEx
    {
    }
}

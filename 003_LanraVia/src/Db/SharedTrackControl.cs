namespace LanraVia.Db
{
    public class SharedTrackControl
    {
    }
}

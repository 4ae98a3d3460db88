namespace LanraVia.Db
{
    public class Trackpoint
    {
    }
}

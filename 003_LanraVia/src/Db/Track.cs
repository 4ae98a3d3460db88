namespace LanraVia.Db
{
    public class Track
    {
    }
}

namespace LanraVia.Db
{
    public class LocationText
    {
    }
}

namespace LanraVia.Db
{
    public class CoordinateCollection
    {
    }
}

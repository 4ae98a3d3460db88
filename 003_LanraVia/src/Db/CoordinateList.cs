namespace LanraVia.Db
{
    public class CoordinateList
    {
    }
}

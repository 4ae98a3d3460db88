namespace LanraVia.Db
{
    public class Projection
    {
    }
}

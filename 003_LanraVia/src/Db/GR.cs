namespace LanraVia.Db
{
    public class GR
    {
    }
}

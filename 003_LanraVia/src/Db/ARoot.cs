namespace LanraVia.Db
{
    public class ARoot
    {
    }
}

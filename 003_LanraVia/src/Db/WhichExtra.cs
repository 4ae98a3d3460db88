namespace LanraVia.Db
{
    public class WhichExtra
    {
    }
}

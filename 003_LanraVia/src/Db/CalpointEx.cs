namespace LanraVia.Db
{
    public class CalpointEx
    {
    }
}

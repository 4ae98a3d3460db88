namespace LanraVia.Db
{
    public class BItem
    {
    }
}

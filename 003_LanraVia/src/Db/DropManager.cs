namespace LanraVia.Db
{
    public class DropManager
    {
    }
}

namespace LanraVia.Db
{
    public class XplorerList
    {
    }
}

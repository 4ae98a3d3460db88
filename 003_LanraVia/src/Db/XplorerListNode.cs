namespace LanraVia.Db
{
    public class XplorerListNode
    {
    }
}

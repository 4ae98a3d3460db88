namespace LanraVia.Db
{
    public class MarkTreeNode
    {
    }
}

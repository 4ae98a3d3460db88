namespace LanraVia.Db
{
    public class LinkTreeGridItem
    {
    }
}

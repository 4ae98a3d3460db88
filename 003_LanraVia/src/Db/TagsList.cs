namespace LanraVia.Db
{
    public class TagsList
    {
    }
}

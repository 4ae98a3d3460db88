namespace LanraVia.Db
{
    public class Link
    {
    }
}

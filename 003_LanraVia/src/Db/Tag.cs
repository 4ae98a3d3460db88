namespace LanraVia.Db
{
    public class Tag
    {
    }
}

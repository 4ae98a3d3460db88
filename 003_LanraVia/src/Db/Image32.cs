namespace LanraVia.Db
{
    public class Image32
    {
    }
}

namespace LanraVia.Db
{
    public class IconButton
    {
    }
}

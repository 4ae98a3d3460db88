namespace LanraVia.Db
{
    public class ABitmap
    {
    }
}

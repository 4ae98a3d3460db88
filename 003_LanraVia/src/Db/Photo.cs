namespace LanraVia.Db
{
    public class Photo
    {
    }
}

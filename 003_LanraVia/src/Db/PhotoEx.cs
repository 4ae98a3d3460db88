namespace LanraVia.Db
{
    public class PhotoEx
    {
    }
}

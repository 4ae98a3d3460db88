namespace LanraVia.Db
{
    public class PhotoDataExType
    {
    }
}

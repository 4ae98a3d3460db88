namespace LanraVia.Db
{
    public class ImageAbgr32
    {
    }
}

namespace LanraVia.Db
{
    public class NCSFileInfo
    {
    }
}

namespace LanraVia.Db
{
    public class XplorWithTreeFolder
    {
    }
}

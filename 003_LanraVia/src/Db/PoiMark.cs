namespace LanraVia.Db
{
    public class PoiMark
    {
    }
}

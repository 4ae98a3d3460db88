namespace LanraVia.Db
{
    public class PoiMarkEx
    {
    }
}

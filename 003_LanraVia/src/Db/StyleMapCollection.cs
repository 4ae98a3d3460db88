namespace LanraVia.Db
{
    public class StyleMapCollection
    {
    }
}

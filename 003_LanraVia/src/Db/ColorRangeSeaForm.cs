namespace LanraVia.Db
{
    public class ColorRangeSeaForm
    {
    }
}

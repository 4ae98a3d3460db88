namespace LanraVia.Geo
{
    public class GridSettings
    {
    }
}

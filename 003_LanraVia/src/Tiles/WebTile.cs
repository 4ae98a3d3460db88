namespace LanraVia.Tiles
{
    public class WebTile
    {
    }
}

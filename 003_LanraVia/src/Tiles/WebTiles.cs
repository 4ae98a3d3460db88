namespace LanraVia.Tiles
{
    public static class WebTiles
    {
    }
}

namespace LanraVia.Tiles
{
    public static class TileSimpleCrypter
    {
    }
}

namespace LanraVia.Qmv
{
    public class Tile
    {
    }
}

namespace LanraVia.Tiles
{
    public class QmzManager
    {
    }
}

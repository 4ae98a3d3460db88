namespace LanraVia.Tiles
{
    public interface ICacheLayer
    {
    }
}

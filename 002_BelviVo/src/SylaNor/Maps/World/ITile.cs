namespace SylaNor.Maps.World
{
    public interface ITile
    {
    }
}

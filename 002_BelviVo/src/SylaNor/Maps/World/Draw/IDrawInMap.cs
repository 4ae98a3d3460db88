namespace SylaNor.Maps.World.Draw
{
    public interface IDrawInMap
    {
    }
}

namespace SylaNor.Maps.World.Shape
{
    public interface IWorldShape
    {
    }
}

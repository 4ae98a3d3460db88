namespace SylaNor.Maps.World
{
    public interface IRenderObject
    {
    }
}

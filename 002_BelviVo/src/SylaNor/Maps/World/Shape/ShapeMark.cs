namespace SylaNor.Maps.World.Shape
{
    public class ShapeMark
    {
    }
}

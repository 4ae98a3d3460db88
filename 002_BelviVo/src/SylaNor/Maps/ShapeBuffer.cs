namespace SylaNor.Maps
{
    public class ShapeBuffer
    {
    }
}

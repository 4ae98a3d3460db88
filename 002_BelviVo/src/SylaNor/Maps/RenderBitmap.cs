namespace SylaNor.Maps
{
    public class RenderBitmap
    {
    }
}

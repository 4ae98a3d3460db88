namespace SylaNor.Maps.OTK
{
    public class TextureVertex
    {
    }
}

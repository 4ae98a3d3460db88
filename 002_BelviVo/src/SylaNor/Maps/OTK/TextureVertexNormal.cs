namespace SylaNor.Maps.OTK
{
    public class TextureVertexNormal
    {
    }
}

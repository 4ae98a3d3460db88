namespace SylaNor.Maps.OTK
{
    public struct TextureVertexNormal
    {
    }
}

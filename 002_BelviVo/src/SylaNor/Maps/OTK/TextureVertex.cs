namespace SylaNor.Maps.OTK
{
    public struct TextureVertex
    {
    }
}

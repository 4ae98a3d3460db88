namespace SylaNor.Maps.OTK
{
    public struct TextureVertexNormal : SylaNor.Shader.IUpdate
    {
    }
}

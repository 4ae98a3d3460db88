namespace SylaNor.Maps.OTK
{
    public struct TextureVertex : SylaNor.Shader.IUpdate
    {
    }
}

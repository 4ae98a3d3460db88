namespace LanraVia.Geo
{
    public struct ColouredVertex : SylaNor.Shader.IUpdate
    {
    }
}

namespace LanraVia.Db
{
    public struct UniVertex : SylaNor.Shader.IUpdate
    {
    }
}

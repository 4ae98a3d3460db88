namespace SylaNor.Shader
{
    public interface IUpdate
    {
    }
}

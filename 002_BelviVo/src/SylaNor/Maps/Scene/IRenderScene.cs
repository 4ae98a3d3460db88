namespace SylaNor.Maps.Scene
{
    public interface IRenderScene
    {
    }
}

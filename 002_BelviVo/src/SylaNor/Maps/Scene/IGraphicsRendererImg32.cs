namespace SylaNor.Maps.Scene
{
    public interface IGraphicsRendererImg32
    {
    }
}

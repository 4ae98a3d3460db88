namespace SylaNor.Maps.Scene
{
    public class SceneImage
    {
    }
}

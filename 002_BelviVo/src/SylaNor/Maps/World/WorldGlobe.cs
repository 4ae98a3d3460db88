namespace SylaNor.Maps.World
{
    public class WorldGlobe
    {
    }
}

namespace SylaNor.Maps
{
    public class MapLayer
    {
    }
}

namespace SylaNor.Maps.Source
{
    public class MapSourceBase
    {
    }
}

namespace QvxMapsforge
{
    public class MapsforgeMap
    {
    }
}

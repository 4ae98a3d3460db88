namespace LanraVia.Pois
{
    public interface IPoiSource
    {
    }
}

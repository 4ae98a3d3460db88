namespace LanraVia.Gps
{
    public interface IGpsDataProvider
    {
    }
}

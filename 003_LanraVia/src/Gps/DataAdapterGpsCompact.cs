namespace LanraVia.Gps
{
    public class DataAdapterGpsCompact
    {
    }
}

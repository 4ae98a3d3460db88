namespace LanraVia
{
    public class StationCsv
    {
    }
}

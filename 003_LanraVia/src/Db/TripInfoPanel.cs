namespace LanraVia.Db
{
    public class TripInfoPanel
    {
    }
}

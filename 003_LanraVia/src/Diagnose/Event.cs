namespace LanraVia.Diagnose
{
    public class Event
    {
    }
}

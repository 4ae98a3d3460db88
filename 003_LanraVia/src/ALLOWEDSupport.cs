namespace LanraVia
{
    public interface ALLOWEDSupport
    {
    }
}

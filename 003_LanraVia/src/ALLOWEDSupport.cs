namespace LanraVia
{
    public class ALLOWEDSupport
    {
    }
}

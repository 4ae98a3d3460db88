namespace LanraVia.Maps
{
    public class MouseHit
    {
    }
}

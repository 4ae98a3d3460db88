namespace LanraVia.Maps
{
    public class MainLayer
    {
    }
}

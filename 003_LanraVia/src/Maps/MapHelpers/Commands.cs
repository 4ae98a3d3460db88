namespace LanraVia.Maps.MapHelpers
{
    public class Commands
    {
    }
}

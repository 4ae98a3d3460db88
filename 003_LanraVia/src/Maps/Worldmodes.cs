namespace LanraVia.Maps
{
    public class Worldmodes
    {
    }
}

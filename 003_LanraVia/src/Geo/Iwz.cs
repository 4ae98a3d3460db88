namespace LanraVia.Geo
{
    public class Iwz
    {
    }
}

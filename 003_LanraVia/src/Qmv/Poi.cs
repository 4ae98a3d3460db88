namespace LanraVia.Qmv
{
    public class Poi
    {
    }
}

namespace LanraVia.Xy
{
    public class Curve
    {
    }
}

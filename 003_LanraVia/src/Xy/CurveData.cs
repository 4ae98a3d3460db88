namespace LanraVia.Xy
{
    public class CurveData
    {
    }
}

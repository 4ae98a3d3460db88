namespace LanraVia.Maps.Projection
{
    public class CalibrationPointInterpolation
    {
    }
}

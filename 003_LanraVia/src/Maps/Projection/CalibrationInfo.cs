namespace LanraVia.Maps.Projection
{
    public class CalibrationInfo
    {
    }
}

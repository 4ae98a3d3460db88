namespace LanraVia.Maps.Projection
{
    public class CalibrationInfo
    {
        public class CalibrationPoint
        {
        }
    }
}

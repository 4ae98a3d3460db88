namespace LanraVia.Db
{
    public delegate void CalibrationChangedDelegate(LanraVia.Maps.Projection.CalibrationInfo a_0);
}

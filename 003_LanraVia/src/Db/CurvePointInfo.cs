namespace LanraVia.Db
{
    public class CurvePointInfo
    {
    }
}

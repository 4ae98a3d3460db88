namespace LanraVia.Db
{
    public class MeasureElapsedTime
    {
    }
}

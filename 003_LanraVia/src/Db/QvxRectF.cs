namespace LanraVia.Db
{
    public class QvxRectF
    {
    }
}

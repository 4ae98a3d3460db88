namespace LanraVia.Db
{
    public class QvxRectangle
    {
    }
}

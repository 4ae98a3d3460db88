namespace LanraVia.Db
{
    public class DrawingEx
    {
    }
}

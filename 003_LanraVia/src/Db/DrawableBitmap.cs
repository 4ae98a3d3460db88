namespace LanraVia.Db
{
    public class DrawableBitmap
    {
    }
}

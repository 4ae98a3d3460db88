namespace LanraVia.Db
{
    public class ArrayBitmap
    {
    }
}

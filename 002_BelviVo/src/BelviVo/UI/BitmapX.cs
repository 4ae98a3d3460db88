namespace BelviVo.UI
{
    public class BitmapX
    {
    }
}

namespace Garx7.GM
{
    public class Bitmap
    {
    }
}

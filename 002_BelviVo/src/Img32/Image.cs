namespace Img32
{
    public class Image
    {
    }
}

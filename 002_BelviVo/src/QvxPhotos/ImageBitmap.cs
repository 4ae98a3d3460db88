namespace QvxPhotos
{
    public class ImageBitmap
    {
    }
}

namespace QvxPhotos
{
    public class PixelLock<T>
    {
    }
}

namespace QvxPhotos
{
    public static class PixelAccess
    {
    }
}

namespace SylaNor.Maps
{
    public static class PixelAccess
    {
    }
}

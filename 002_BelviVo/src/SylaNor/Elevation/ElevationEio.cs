namespace SylaNor.Elevation
{
    public static class ElevationEio
    {
    }
}

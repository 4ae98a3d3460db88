namespace SylaNor.Maps
{
    public static class StandardMaps
    {
    }
}

namespace SylaNor.Maps
{
    public static class BMapSharpFactory
    {
    }
}

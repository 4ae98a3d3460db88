namespace SylaNor.Maps
{
    public static class BMapSharpDraw
    {
    }
}

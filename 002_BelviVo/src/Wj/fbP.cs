namespace Wj
{
    public enum fbP
    {
        TopLeft,
        BottomLeft
    }
}

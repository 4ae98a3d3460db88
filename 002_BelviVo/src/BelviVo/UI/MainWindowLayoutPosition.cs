namespace BelviVo.UI
{
    public enum MainWindowLayoutPosition
    {
        CenterRight,
        CenterLeft,
        Left,
        Right,
        Bottom,
        ExternalDefault
    }
}

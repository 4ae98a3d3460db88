namespace LanraVia.Qmv
{
    public enum TextAlign
    {
        Left,
        Right,
        Center
    }
}

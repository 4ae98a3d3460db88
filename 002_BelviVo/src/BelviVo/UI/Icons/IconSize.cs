namespace BelviVo.UI.Icons
{
    public enum IconSize
    {
        Normal
    }
}

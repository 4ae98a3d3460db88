namespace BelviVo.UI
{
    public static class EtoHelper
    {
    }
}

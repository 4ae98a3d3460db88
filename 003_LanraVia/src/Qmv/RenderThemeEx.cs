namespace LanraVia.Qmv
{
    public class RenderThemeEx
    {
    }
}

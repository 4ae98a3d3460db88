namespace LanraVia.Files
{
    public class RenderTheme
    {
    }
}

namespace BelviVo.UI.Xplorer
{
    public class Helper
    {
    }
}

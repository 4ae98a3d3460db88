namespace BelviVo.UI.Shortcuts
{
    public class SaveKey
    {
    }
}

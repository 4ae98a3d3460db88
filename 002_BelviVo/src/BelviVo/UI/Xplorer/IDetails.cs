namespace BelviVo.UI.Xplorer
{
    public interface IDetails
    {
    }
}

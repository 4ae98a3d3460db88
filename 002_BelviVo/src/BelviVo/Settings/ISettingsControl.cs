namespace BelviVo.Settings
{
    public interface ISettingsControl
    {
    }
}

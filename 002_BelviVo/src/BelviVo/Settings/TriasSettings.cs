namespace BelviVo.Settings
{
    public class TriasSettings
    {
    }
}

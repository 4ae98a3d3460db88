namespace LanraVia.Localization
{
    public class AppSwitches
    {
    }
}

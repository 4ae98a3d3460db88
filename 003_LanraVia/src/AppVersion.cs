namespace LanraVia
{
    public class AppVersion
    {
    }
}

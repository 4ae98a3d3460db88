namespace LanraVia
{
    public class localization
    {
    }
}

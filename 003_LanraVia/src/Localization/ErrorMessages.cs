namespace LanraVia.Localization
{
    public class ErrorMessages
    {
    }
}

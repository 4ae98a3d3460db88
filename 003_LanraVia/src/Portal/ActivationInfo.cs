namespace LanraVia.Portal
{
    public class ActivationInfo
    {
    }
}

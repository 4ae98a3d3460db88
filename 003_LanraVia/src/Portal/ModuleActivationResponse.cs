namespace LanraVia.Portal
{
    public class ModuleActivationResponse
    {
    }
}

namespace LanraVia.Portal
{
    public class ModuleInfo
    {
    }
}

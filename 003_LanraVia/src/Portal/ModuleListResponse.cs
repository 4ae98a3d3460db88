namespace LanraVia.Portal
{
    public class ModuleListResponse
    {
    }
}

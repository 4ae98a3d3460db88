namespace LanraVia.Db
{
    public static class ModuleIdHelper
    {
    }
}

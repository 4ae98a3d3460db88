namespace LanraVia.Diagnose
{
    public static class SystemInfo
    {
    }
}

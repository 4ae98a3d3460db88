namespace LanraVia
{
    public static class ReportProgress
    {
    }
}

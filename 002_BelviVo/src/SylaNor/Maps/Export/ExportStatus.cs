namespace SylaNor.Maps.Export
{
    public enum ExportStatus
    {
        Success,
        Cancelled,
        Preparing,
        BeginExporting,
        Error
    }
}

namespace SylaNor.Maps.Export
{
    /// <summary>
    /// The stage of an export; null before one has started.
    /// </summary>
    public sealed class ExportStatus
    {
        public static readonly ExportStatus Success = new ExportStatus(nameof(Success));
        public static readonly ExportStatus Cancelled = new ExportStatus(nameof(Cancelled));
        public static readonly ExportStatus Preparing = new ExportStatus(nameof(Preparing));
        public static readonly ExportStatus BeginExporting = new ExportStatus(nameof(BeginExporting));
        public static readonly ExportStatus Error = new ExportStatus(nameof(Error));

        private readonly string _name;

        private ExportStatus(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}

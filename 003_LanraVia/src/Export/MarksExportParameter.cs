namespace LanraVia.Export
{
    /// <summary>
    /// Where and how marks are exported: file, format and the options of the formats.
    /// </summary>
    public class MarksExportParameter
    {
        public string File { get; set; }

        public MarksExportFormat Format { get; set; }

        public bool EachMarkSeparateFile { get; set; }

        /// <summary>
        /// Columns of the mark lines and the point lines (CSV).
        /// </summary>
        public MarkExportFlags MarkFlags { get; set; }

        public MarkExportFlags MarkpointFlags { get; set; }

        public int GarminMaxRoutePts { get; set; } = 50;

        public int GarminMaxShapingPtsBetweenVias { get; set; }

        public bool GarminRouteFillUp { get; set; }

        public bool TomTomReducePoints { get; set; }

        public MarksExportFormat TomTomSendFormat { get; set; } = MarksExportFormat.TomTomItn;
    }
}

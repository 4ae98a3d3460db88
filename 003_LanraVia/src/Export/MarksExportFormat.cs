namespace LanraVia.Export
{
    public enum MarksExportFormat
    {
        Gpx,
        Csv,
        Kml,
        Kmz,
        Print,
        GarGPX,
        GeoJson,
        Html,
        Photos,
        QvQMP,
        QvQMV,
        TomTomGPX,
        TomTomItn,
        TomTomOv2,
        Txt,
        Xlsx
    }
}

namespace LanraVia.Export
{
    public enum MarksExportFormat
    {
        Gpx,
        Csv,
        Kml,
        Kmz,
        Print,
        QvKMZ,
        GarGPX,
        GeoJson,
        Html,
        Photos,
        QvCSV,
        QvGPX,
        QvKML,
        QvQMP,
        QvQMV,
        TomTomGPX,
        TomTomItn,
        TomTomOv2,
        Txt,
        Xlsx
    }
}

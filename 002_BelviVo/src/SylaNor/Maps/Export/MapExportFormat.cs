namespace SylaNor.Maps.Export
{
    public enum MapExportFormat
    {
        Printer,
        Raster_Qmz,
        Raster_Jpg,
        Raster_Png_32,
        Raster_Qmv
    }
}

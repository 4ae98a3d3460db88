namespace BelviVo.UI.Xplorer.Dialogs
{
    /// <summary>
    /// What a file dialog is opened for; one stored choice is kept per purpose. The map export
    /// purposes follow the order of SylaNor.Maps.Export.MapExportFormat, which is cast to this type.
    /// </summary>
    public enum FileDialogPurpose
    {
        Unspecified,
        ExportMapQmz,
        ExportMapJpg,
        ExportMapPng,
        ExportMapQmv,
        ExportGpx,
        ExportItn,
        ExportKml,
        ExportKmz,
        ExportCsv,
        ExportQmp,
        ExportFit,
        ExportPhotos,
        SaveScreenshot,
        SaveScreenshotWiki,
        ImportMap,
        ImportTrRtWp,
        ImportDbs,
        ImportGpsData,
        ImportIcons,
        ImportPhotos,
        InstallPackage,
        ImportPbf,
        ImportWebTilesLocal
    }
}

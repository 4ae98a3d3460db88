namespace LanraVia.Files
{
    /// <summary>
    /// Kinds of files the program reads, as the file type table groups them.
    /// </summary>
    public enum Subtype
    {
        Any,
        qvd,
        Sqlite,
        DatabaseMapsforge,
        Photo,
        Subtype_OSMDROID_Database_Sqlite,
        Subtype_OSMDROID_Database_Zip,
        Subtype_OSM_PBF,
        Subtype_Package,
        Subtype_UpgradePackage,
        Subtype_Theme,
        Subtype_Style,
        Subtype_RASTER,
        Subtype_VECTOR,
        Subtype_OFFLINE,
        Subtype_GEOINFORMATION_Geotagged_Photos,
        Subtype_GEOINFORMATION_Tracks_Routes,
        Subtype_GEOINFORMATION_Icons
    }
}

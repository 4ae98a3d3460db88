using System.Resources;
using LanraVia.Localization;

namespace BelviVo.UI
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name. The strings asked for by id are hidden ones, handed on to the string table.
    /// </summary>
    public static class Strings
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static Wj.SJ0.Table T => Wj.SJ0.N;

        public static string Get(int id)
        {
            return Wj.SJ0.Q903(id);
        }

        public static string get(int id)
        {
            return Wj.SJ0.Q903(id);
        }

        public static string _907 => ResourceManager.GetString("_907");
        public static string App_GPX_Extension => ResourceManager.GetString("App_GPX_Extension");
        public static string BACKUP => ResourceManager.GetString("BACKUP");
        public static string EXPORT => ResourceManager.GetString("EXPORT");
        public static string FileExtension_ITN => ResourceManager.GetString("FileExtension_ITN");
        public static string FileExtension_JPG => ResourceManager.GetString("FileExtension_JPG");
        public static string FileExtension_PNG => ResourceManager.GetString("FileExtension_PNG");
        public static string FileExtension_QMP => ResourceManager.GetString("FileExtension_QMP");
        public static string Filetype_Extension_Fit => ResourceManager.GetString("Filetype_Extension_Fit");
        public static string Filetype_Extension_Kml => ResourceManager.GetString("Filetype_Extension_Kml");
        public static string Filetype_Extension_Kmz => ResourceManager.GetString("Filetype_Extension_Kmz");
        public static string IMPORT => ResourceManager.GetString("IMPORT");
        public static string MapRenderAreasWhenOverlay => ResourceManager.GetString("MapRenderAreasWhenOverlay");
        public static string MapRenderInternalPoi => ResourceManager.GetString("MapRenderInternalPoi");
        public static string NEXT_MAP => ResourceManager.GetString("NEXT_MAP");
        public static string PREVIOUS_MAP => ResourceManager.GetString("PREVIOUS_MAP");
        public static string REDO => ResourceManager.GetString("REDO");
        public static string Rtfc_Qmv_Extension => ResourceManager.GetString("Rtfc_Qmv_Extension");
        public static string Rtfc_Qmz_Extension => ResourceManager.GetString("Rtfc_Qmz_Extension");
        public static string TextMapsLevel => ResourceManager.GetString("TextMapsLevel");
        public static string TOOLTIP_BACKUP => ResourceManager.GetString("TOOLTIP_BACKUP");
        public static string TOOLTIP_EXPORT => ResourceManager.GetString("TOOLTIP_EXPORT");
        public static string TOOLTIP_IMPORT => ResourceManager.GetString("TOOLTIP_IMPORT");
        public static string UNDO => ResourceManager.GetString("UNDO");
        public static string VmsDemTitle => ResourceManager.GetString("VmsDemTitle");
        public static string VmsHillshade => ResourceManager.GetString("VmsHillshade");
        public static string WikiVectormapDem => ResourceManager.GetString("WikiVectormapDem");
    }
}

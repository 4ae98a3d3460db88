using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanraVia.Localization
{
    /// <summary>
    /// The languages of the resource classes and the texts of enum values. No translated resource
    /// file is part of the code, so the default language "en" is the only one.
    /// </summary>
    public static class LocalizedStrings
    {
        public static bool AllCulturesAdmin { get; set; }

        public static List<string> AllSupportedCultures { get; } = new List<string> { "en" };

        public static List<string> AllSupportedCulturesNames => AllSupportedCultures.ConvertAll(c => CultureInfo.GetCultureInfo(c).NativeName);

        /// <summary>
        /// No flag images are part of the code: null lets a picker show the names alone.
        /// </summary>
        public static List<string> AllSupportedCultureFlagResources => null;

        /// <summary>
        /// The text of an enum value, looked up in AppResources with the value's name as the key.
        /// </summary>
        public static string LocalizeEnum(Enum value)
        {
            return AppResources.ResourceManager.GetString(value.ToString(), AppResources.Culture);
        }
    }
}

using System.Globalization;
using System.Resources;
using LanraVia.Localization;

namespace QvLoc.Resources
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class Resources7
    {
        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string r0079 => ResourceManager.GetString("r0079", resourceCulture);
        public static string r0113 => ResourceManager.GetString("r0113", resourceCulture);
        public static string r0143 => ResourceManager.GetString("r0143", resourceCulture);
        public static string r0177 => ResourceManager.GetString("r0177", resourceCulture);
        public static string r0306 => ResourceManager.GetString("r0306", resourceCulture);
        public static string r0457 => ResourceManager.GetString("r0457", resourceCulture);
        public static string r0459 => ResourceManager.GetString("r0459", resourceCulture);
        public static string r0460 => ResourceManager.GetString("r0460", resourceCulture);
        public static string r0468 => ResourceManager.GetString("r0468", resourceCulture);
        public static string r0471 => ResourceManager.GetString("r0471", resourceCulture);
        public static string r0474 => ResourceManager.GetString("r0474", resourceCulture);
        public static string r0488 => ResourceManager.GetString("r0488", resourceCulture);
        public static string r0751 => ResourceManager.GetString("r0751", resourceCulture);
        public static string r0752 => ResourceManager.GetString("r0752", resourceCulture);
        public static string r0755 => ResourceManager.GetString("r0755", resourceCulture);
        public static string r0756 => ResourceManager.GetString("r0756", resourceCulture);
        public static string r0758 => ResourceManager.GetString("r0758", resourceCulture);
        public static string r0776 => ResourceManager.GetString("r0776", resourceCulture);
        public static string r0862 => ResourceManager.GetString("r0862", resourceCulture);
        public static string r0897 => ResourceManager.GetString("r0897", resourceCulture);
        public static string r0927 => ResourceManager.GetString("r0927", resourceCulture);
        public static string r0931 => ResourceManager.GetString("r0931", resourceCulture);
        public static string r0932 => ResourceManager.GetString("r0932", resourceCulture);
        public static string r0972 => ResourceManager.GetString("r0972", resourceCulture);
        public static string r0973 => ResourceManager.GetString("r0973", resourceCulture);
        public static string r1044 => ResourceManager.GetString("r1044", resourceCulture);
        public static string r1045 => ResourceManager.GetString("r1045", resourceCulture);
        public static string r1047 => ResourceManager.GetString("r1047", resourceCulture);
        public static string r1048 => ResourceManager.GetString("r1048", resourceCulture);
        public static string r1049 => ResourceManager.GetString("r1049", resourceCulture);
        public static string r1335 => ResourceManager.GetString("r1335", resourceCulture);
        public static string r1413 => ResourceManager.GetString("r1413", resourceCulture);
        public static string r1591 => ResourceManager.GetString("r1591", resourceCulture);
        public static string r1619 => ResourceManager.GetString("r1619", resourceCulture);
        public static string r1827 => ResourceManager.GetString("r1827", resourceCulture);
        public static string r2202 => ResourceManager.GetString("r2202", resourceCulture);
        public static string r2229 => ResourceManager.GetString("r2229", resourceCulture);
        public static string r3012 => ResourceManager.GetString("r3012", resourceCulture);
        public static string r3200 => ResourceManager.GetString("r3200", resourceCulture);
        public static string r3202 => ResourceManager.GetString("r3202", resourceCulture);
        public static string r3203 => ResourceManager.GetString("r3203", resourceCulture);
        public static string r3212 => ResourceManager.GetString("r3212", resourceCulture);
        public static string r3400 => ResourceManager.GetString("r3400", resourceCulture);
        public static string r3402 => ResourceManager.GetString("r3402", resourceCulture);
        public static string r3403 => ResourceManager.GetString("r3403", resourceCulture);
        public static string r3405 => ResourceManager.GetString("r3405", resourceCulture);
        public static string r3426 => ResourceManager.GetString("r3426", resourceCulture);
        public static string r3829 => ResourceManager.GetString("r3829", resourceCulture);
        public static string r3859 => ResourceManager.GetString("r3859", resourceCulture);
        public static string r3960 => ResourceManager.GetString("r3960", resourceCulture);
        public static string r3961 => ResourceManager.GetString("r3961", resourceCulture);
        public static string r3962 => ResourceManager.GetString("r3962", resourceCulture);
        public static string r4043 => ResourceManager.GetString("r4043", resourceCulture);
        public static string r4045 => ResourceManager.GetString("r4045", resourceCulture);
        public static string r4046 => ResourceManager.GetString("r4046", resourceCulture);
        public static string r6135 => ResourceManager.GetString("r6135", resourceCulture);
        public static string r6157 => ResourceManager.GetString("r6157", resourceCulture);
        public static string r6164 => ResourceManager.GetString("r6164", resourceCulture);
        public static string r6180 => ResourceManager.GetString("r6180", resourceCulture);
    }
}

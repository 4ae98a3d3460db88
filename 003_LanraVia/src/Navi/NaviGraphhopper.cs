namespace LanraVia.Navi
{
    /// <summary>
    /// The online router of GraphHopper.
    /// </summary>
    public static class NaviGraphhopper
    {
        public enum eApiKey
        {
            Default,
            Custom
        }

        public static eApiKey KeyKind { get; private set; }

        public static bool IsAppKey { get; private set; }

        /// <summary>
        /// The key, or the name of the application it is registered for.
        /// </summary>
        public static string ApiKey { get; private set; }

        public static void SetApiKey(eApiKey kind, bool isAppKey, string key)
        {
            KeyKind = kind;
            IsAppKey = isAppKey;
            ApiKey = key;
        }
    }
}

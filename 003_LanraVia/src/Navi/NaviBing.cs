namespace LanraVia.Navi
{
    /// <summary>
    /// The online router of Bing Maps.
    /// </summary>
    public static class NaviBing
    {
        public static string ApiKey { get; private set; }

        /// <summary>
        /// True when the key was set by the program rather than by the user.
        /// </summary>
        public static bool IsAppKey { get; private set; }

        public static void SetApiKey(string key, bool isAppKey)
        {
            ApiKey = key;
            IsAppKey = isAppKey;
        }
    }
}

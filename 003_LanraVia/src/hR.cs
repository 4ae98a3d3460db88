namespace LanraVia
{
    public static class hR
    {
        /// <summary>
        /// True when a serial number or an address is given: a text that is not blank.
        /// </summary>
        public static bool KM(string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }
    }
}

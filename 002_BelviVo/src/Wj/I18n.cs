namespace Wj
{
    /// <summary>
    /// Texts by id; they are hidden strings and hand on to SJ0.
    /// </summary>
    public static class I18n
    {
        public enum TextID
        {
            biPageSeparator,
            teSeparator
        }

        public static string T(this TextID id)
        {
            return SJ0.Q903((int)id);
        }
    }
}

namespace Wj
{
    /// <summary>
    /// Hidden strings: handed on to the string table.
    /// </summary>
    public static class AmokLocalization
    {
        public static string TranslationString(int id)
        {
            return SJ0.Q903(id);
        }
    }
}

namespace LanraVia.Localization
{
    /// <summary>
    /// Hidden strings: handed on to the string table.
    /// </summary>
    public static class EncodedStrings
    {
        public static string Decode(int id)
        {
            return Wj.SJ0.Q903(id);
        }
    }
}

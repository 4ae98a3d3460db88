namespace LanraVia.Localization
{
    /// <summary>
    /// Hidden strings: handed on to the string table.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return Wj.SJ0.Q903(id);
        }
    }
}

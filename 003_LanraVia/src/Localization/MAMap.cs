namespace LanraVia.Localization
{
    /// <summary>
    /// Hidden strings: handed on to the string table.
    /// </summary>
    public static class MAMap
    {
        public static string Res(int id)
        {
            return Wj.SJ0.Q903(id);
        }
    }
}

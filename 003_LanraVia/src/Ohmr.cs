namespace LanraVia
{
    /// <summary>
    /// Hidden strings: handed on to the string table.
    /// </summary>
    public static class Ohmr
    {
        public static string S(int id)
        {
            return Wj.SJ0.Q903(id);
        }
    }
}

namespace Fji
{
    /// <summary>
    /// Hidden strings: handed on to the string table.
    /// </summary>
    public static class Aji
    {
        public static string a(int id)
        {
            return Wj.SJ0.Q903(id);
        }
    }
}

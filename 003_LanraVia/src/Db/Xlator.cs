namespace LanraVia.Db
{
    /// <summary>
    /// Hidden strings by key (the source file and the number of the string in it). The table is
    /// not part of the code, so each string is a placeholder made of its key alone, as in
    /// Wj.SJ0.
    /// </summary>
    public static class Xlator
    {
        public static string xJ0(string a_key)
        {
            return "#" + a_key;
        }
    }
}

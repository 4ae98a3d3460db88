namespace Wj
{
    /// <summary>
    /// The string table behind the hidden strings. The table itself is not part of the code, so
    /// each string is a placeholder made of its id alone: the same id gives the same text everywhere.
    /// </summary>
    public static class SJ0
    {
        public static Table N { get; } = new Table();

        public static string Q903(int id)
        {
            return "#" + id;
        }

        public class Table
        {
            public string this[int id] => Q903(id);
        }
    }
}

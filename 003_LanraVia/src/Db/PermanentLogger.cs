using System.Diagnostics;

namespace LanraVia.Db
{
    /// <summary>
    /// A log of how the program is used.
    /// </summary>
    public static class PermanentLogger
    {
        public enum Category
        {
            Usage
        }

        public static void Log(Category a_category, string a_text, int a_number, string a_more)
        {
            Trace.WriteLine(a_text + " " + a_number + " " + a_more, a_category.ToString());
        }
    }
}

namespace Wj
{
    public partial class jjm
    {
        // Hidden strings: handed on to the string table.

        public static string zU8(int id)
        {
            return SJ0.Q903(id);
        }

        public static string TdU(int id)
        {
            return SJ0.Q903(id);
        }

        public static string Oc7(int id)
        {
            return SJ0.Q903(id);
        }

        public static string Wcu(int id)
        {
            return SJ0.Q903(id);
        }
    }
}

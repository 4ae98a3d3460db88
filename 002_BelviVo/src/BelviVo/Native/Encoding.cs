namespace BelviVo.Native
{
    /// <summary>
    /// Hidden strings of the native helpers, named by number. Nothing is decoded: each placeholder
    /// is made of its name alone, as the string table's is made of the id.
    /// </summary>
    internal static class Encoding
    {
        public static string prop01(string encoded) => "#prop01" + encoded;
        public static string prop02 => "#prop02";
        public static string prop03 => "#prop03";
        public static string prop04 => "#prop04";
        public static string prop07 => "#prop07";
        public static string prop08 => "#prop08";
        public static string prop10 => "#prop10";
        public static string prop41 => "#prop41";
        public static string prop62 => "#prop62";
    }
}

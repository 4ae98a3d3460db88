namespace QvWpd
{
    /// <summary>
    /// Hidden strings given as encoded text. Nothing is decoded: the placeholder is made of the
    /// encoded text alone, as the string table's is made of the id.
    /// </summary>
    public static class VH
    {
        public static string H9G1(string encoded)
        {
            return "#" + encoded;
        }
    }
}

namespace Wj
{
    /// <summary>
    /// Position handed to each step of i11.Ii4: wiw is the row, fiB the column.
    /// </summary>
    public struct x1p
    {
        public int wiw;
        public int fiB;
    }
}

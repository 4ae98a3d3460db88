namespace Wj
{
    public partial class O1b<c1J>
    {
        /// <summary>
        /// A view of the whole array.
        /// </summary>
        public O1b(c1J[,] a)
        {
            SetData(a);
            SetRegion(new qwJ(0, 0, a.GetLength(1), a.GetLength(0)));
        }
    }
}

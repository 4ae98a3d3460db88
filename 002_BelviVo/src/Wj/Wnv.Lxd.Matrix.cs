namespace Wj
{
    public partial struct Ellipse
    {
        private static double lWA(double[,] matrix, int row, int column)
        {
            return matrix[row, column];
        }
    }
}

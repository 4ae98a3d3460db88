namespace LanraVia.Geo
{
    public class MatrixBase
    {
    }
}

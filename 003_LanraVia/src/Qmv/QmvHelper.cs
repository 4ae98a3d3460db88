namespace LanraVia.Qmv
{
    public static class QmvHelper
    {
    }
}

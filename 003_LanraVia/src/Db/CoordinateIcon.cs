namespace LanraVia.Db
{
    public static class CoordinateIcon
    {
    }
}

namespace LanraVia.Db
{
    public static class SegmentColors
    {
    }
}

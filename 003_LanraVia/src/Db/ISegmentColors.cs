namespace LanraVia.Db
{
    public interface ISegmentColors
    {
    }
}

namespace LanraVia.Db.Filter
{
    public class ComparisonOp
    {
    }
}

namespace LanraVia.Db
{
    public class QvXMapHeadDialog
    {
    }
}

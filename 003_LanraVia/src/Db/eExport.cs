namespace LanraVia.Db
{
    public class eExport
    {
    }
}

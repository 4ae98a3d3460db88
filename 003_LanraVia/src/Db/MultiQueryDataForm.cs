namespace LanraVia.Db
{
    public class MultiQueryDataForm
    {
    }
}

namespace LanraVia.Db
{
    public class ObservableVariable
    {
    }
}

namespace LanraVia.Db
{
    public interface ObservableVariable
    {
    }
}

namespace LanraVia.Db
{
    public class DataContainer
    {
    }
}

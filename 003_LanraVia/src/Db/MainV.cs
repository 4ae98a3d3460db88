namespace LanraVia.Db
{
    public class MainV
    {
    }
}

namespace LanraVia.Db
{
    public class SlxApp
    {
    }
}

namespace LanraVia.Db
{
    public class TomTomManager
    {
    }
}

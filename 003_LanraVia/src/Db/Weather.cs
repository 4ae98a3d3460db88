namespace LanraVia.Db
{
    public class Weather
    {
    }
}

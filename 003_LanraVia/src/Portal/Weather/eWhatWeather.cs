namespace LanraVia.Portal.Weather
{
    public class eWhatWeather
    {
    }
}

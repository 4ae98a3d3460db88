namespace LanraVia.Portal.Weather
{
    public static class OpenWeather
    {
    }
}

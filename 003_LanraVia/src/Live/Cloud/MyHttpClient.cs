namespace LanraVia.Live.Cloud
{
    public static class MyHttpClient
    {
    }
}

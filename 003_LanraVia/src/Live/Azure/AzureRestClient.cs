namespace LanraVia.Live.Azure
{
    public class AzureRestClient
    {
    }
}

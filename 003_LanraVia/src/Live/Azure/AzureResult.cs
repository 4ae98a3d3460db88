namespace LanraVia.Live.Azure
{
    public class AzureResult
    {
    }
}

namespace LanraVia.Db
{
    public class MicrosoftLiveConnectApi
    {
    }
}

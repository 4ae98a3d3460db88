namespace LanraVia.Db
{
    public enum UpdateNotificationType
    {
        Changed,
        ShowConverter
    }
}

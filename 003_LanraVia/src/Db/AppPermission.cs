namespace LanraVia.Db
{
    public enum AppPermission
    {
        WriteableDbs,
        GpsSendReceive,
        Print,
        QvPhoto
    }
}

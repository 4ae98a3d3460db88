namespace LanraVia.Db
{
    public enum Permissions
    {
        WriteableDbs
    }
}

namespace LanraVia.Db
{
    public enum VersionFeature
    {
        ImportOther,
        WriteableDbs
    }
}

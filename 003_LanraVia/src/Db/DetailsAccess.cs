namespace LanraVia.Db
{
    public enum DetailsAccess
    {
        CalibrateMaps,
        WriteableDbs
    }
}

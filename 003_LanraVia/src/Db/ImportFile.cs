namespace LanraVia.Db
{
    public static class ImportFile
    {
    }
}

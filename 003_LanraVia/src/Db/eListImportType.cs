namespace LanraVia.Db
{
    public enum eListImportType
    {
        Paste
    }
}

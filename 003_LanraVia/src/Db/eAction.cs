namespace LanraVia.Db
{
    public enum eAction
    {
        RENAME,
        IGNORE,
        MERGE,
        REPLACE
    }
}

namespace LanraVia.Db
{
    public enum Vars
    {
        CurrentFolderPath
    }
}

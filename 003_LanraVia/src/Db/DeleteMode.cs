namespace LanraVia.Db
{
    public enum DeleteMode
    {
        DeleteFile,
        Normal,
        Permanent,
        RemoveAskForFiles,
        RouteOnly,
        Standard
    }
}

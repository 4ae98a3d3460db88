namespace LanraVia.Db
{
    public enum DbItemState
    {
        Normal,
        Open,
        Error,
        AccessDenied,
        Close,
        Closed,
        Connection,
        Loaded,
        Missing,
        NotConnected,
        Unloaded
    }
}

namespace BelviVo.UI
{
    public enum MainWindowLayoutCenterMapOrDb
    {
        Map,
        Db,
        DbMap
    }
}

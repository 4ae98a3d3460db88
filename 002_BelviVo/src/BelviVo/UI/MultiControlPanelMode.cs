namespace BelviVo.UI
{
    public enum MultiControlPanelMode
    {
        Tabbed,
        TableVertical,
        SplitterHorizontal,
        TableHorizontal,
        MultiControl,
        SplitterVertical
    }
}

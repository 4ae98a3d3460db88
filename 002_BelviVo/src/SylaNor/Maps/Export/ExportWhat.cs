namespace SylaNor.Maps.Export
{
    public enum ExportWhat
    {
        CurrentMapDetail,
        SelectWithRectangle,
        CurrentSelection,
        MainmapExtents,
        CurrentView
    }
}

namespace SylaNor.Maps.Export
{
    /// <summary>
    /// What part of the map is exported; 0 is none chosen yet.
    /// </summary>
    public enum ExportWhat
    {
        CurrentMapDetail = 1,
        SelectWithRectangle,
        CurrentSelection,
        MainmapExtents,
        CurrentView
    }
}

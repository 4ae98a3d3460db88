namespace LanraVia.Db
{
    public enum SelectionCreator
    {
        Data1,
        WayPointmanager,
        ExpandedElemnt,
        FromRouteStations,
        Map,
        None,
        SelectedElement,
        TreeStandardPoints,
        All,
        Details,
        InfoDialog,
        Internal,
        ListElement,
        MapContextMenu,
        MapElement,
        RightTreeList,
        Search,
        Select,
        SelectionCreator_List,
        SelectionCreator_None,
        SelectionCreator_Xplorer,
        TrackPoint
    }
}

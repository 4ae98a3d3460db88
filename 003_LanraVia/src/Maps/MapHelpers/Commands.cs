namespace LanraVia.Maps.MapHelpers
{
    public enum Commands
    {
        GetMapControl,
        GetControl,
        GetWorld,
        ShowMarkInMap,
        SetWorldmode,
        ScrollCursorIntoView,
        MapWizard,
        IsWorldmode,
        HasBaseMap,
        GetMapForm,
        GetMapControlQvX1,
        GetDrawItems,
        GetBase,
        FindLayerControl
    }
}

namespace LanraVia.Geo
{
    public enum CameraProperty
    {
        ShowArea,
        DragRotate,
        MoveEast,
        MoveNorth,
        ResetNorth,
        Zoom,
        Center,
        Closer,
        DragMove,
        MoveSouth,
        MoveWest,
        Sichtweite,
        AltWorld,
        InfoNearFar,
        TileLevel,
        UpdateFactors,
        AltMax
    }
}

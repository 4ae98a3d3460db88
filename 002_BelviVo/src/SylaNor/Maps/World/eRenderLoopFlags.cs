using System;

namespace SylaNor.Maps.World
{
    [Flags]
    public enum eRenderLoopFlags
    {
        Render = 1 << 0,
        UpdateVisibleTiles = 1 << 1,
        LayerDirty = 1 << 2,
        RedrawAllTiles = 1 << 3,
        CamChanged = 1 << 4,
        DashSettingsChanged = 1 << 5,
        CaliOrShapeChanged = 1 << 6,
        MeshDirty = 1 << 7,
        QRefresh = 1 << 8,
        Resize = 1 << 9,
        ScaleFactorChanged = 1 << 10,
        TileMeshCreated = 1 << 11,
        CreateGlobe = 1 << 12,
        Delayed = 1 << 13,
        KeyEvent = 1 << 14,
        MapWindowCountChanged = 1 << 15,
        MouseEvent = 1 << 16,
        QmvRefresh = 1 << 17,
        SaveRenderbuffer = 1 << 18,
        UnitsChanged = 1 << 19,
        None = 0,
        RenderSuspendTillNextResize = 1 << 20,
        ResolutionChanged = 1 << 21
    }
}

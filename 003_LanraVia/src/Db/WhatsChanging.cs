using System;

namespace LanraVia.Db
{
    /// <summary>
    /// What changed on records, layers or views, so that each view updates only what it shows.
    /// Each kind of change has its own bit; names for the same change have the same value, and
    /// wider changes combine the bits they stand for (Everything holds all). Undo keeps a point
    /// for the info and for the geometry alone: names, text and links are the info, points,
    /// positions, routes and marks are the geometry.
    /// </summary>
    [Flags]
    public enum WhatsChanging : long
    {
        NoChanges = 0,

        Name = 1L << 0,
        Text = Name,
        Info = Name,
        Style = 1L << 2,
        DefaultStyle = 1L << 3,
        Links = Info,
        Position = Points,
        /// <summary>Where markers stand: its own bit, so that the views comparing it are not told
        /// of point changes.</summary>
        Location = 1L << 5,
        Points = 1L << 6,
        GeometriesPoints = Points,
        Elevation = 1L << 7,
        Calculation = 1L << 8,
        Calibration = 1L << 9,
        ShowCalpoints = 1L << 10,
        Calpoints = ShowCalpoints,
        Hide = 1L << 11,
        Visibility = Hide,
        VisibleChanged = Hide,
        Toggled = 1L << 12,
        Selected = 1L << 13,
        Deselected = 1L << 14,
        PointsSelected = 1L << 15,
        HighlightInMap = 1L << 16,
        RemoveHighlightInMap = 1L << 17,
        Deleted = 1L << 18,
        Delete = Deleted,
        UnmarkDelete = 1L << 19,
        Created = 1L << 20,
        New = Created,
        MarkCreated = Created,
        SaveAsNew = 1L << 21,
        SaveAsNewAndShowInMap = 1L << 22,
        Appended = 1L << 23,
        Additively = Appended,
        Replaced = 1L << 24,
        Draworder = 1L << 25,
        Rendering = 1L << 26,
        RenderDensity = 1L << 27,
        RendererXml = 1L << 28,
        RepaintBitmap = 1L << 29,
        RedrawToggle = 1L << 30,
        Camera = 1L << 31,
        RotationTransform = 1L << 32,
        Frame = 1L << 33,
        Cats = 1L << 34,
        Features = 1L << 35,
        Areas = 1L << 36,
        BasicData = 1L << 37,
        Entities = 1L << 38,
        SubLayers = 1L << 39,
        Options = 1L << 40,
        Settings = 1L << 41,
        MapsAdded = 1L << 42,
        QmvChanged = 1L << 43,
        MeshChanged = 1L << 44,
        VectorMapItem = 1L << 45,
        DatabaseItemChanged = 1L << 46,
        TableChange = 1L << 47,
        ReloadTree = 1L << 48,
        MarksList = 1L << 49,
        DrawingList = 1L << 50,
        Selection = 1L << 51,
        ProjectSelectionChanged = 1L << 52,
        AnythingByProject = 1L << 53,
        ActiveCharts = 1L << 54,
        PhotoGpsMetadata = 1L << 55,
        Parent = 1L << 56,
        Property = 1L << 57,
        Value = 1L << 58,
        Content = 1L << 59,
        Data = 1L << 60,
        End = 1L << 61,
        element = 1L << 62,

        /// <summary>The records were added or deleted.</summary>
        addedOrDeleted = Created | Deleted,
        /// <summary>The shape: points and where they are.</summary>
        Geometry = Points,
        WhatsMoving = Position | Points,
        GeometryAndOrRouteDescription = Geometry | Calculation,
        Route = Geometry,
        Track = Geometry,
        /// <summary>What the details show besides the shape.</summary>
        Attributes = Name | Info | Style | Links,
        Mark = Geometry,
        /// <summary>Some change of the records.</summary>
        Changed = Attributes | Geometry,
        Change = Changed,
        Update = Changed,
        Updated = Changed,
        eModified = Changed,
        /// <summary>Any change; what changed is not known.</summary>
        Everything = ~0L,
        EVERYTHING = Everything,
        eEverything = Everything,
        All = Everything,
        UnknownOrMixed = Everything
    }
}

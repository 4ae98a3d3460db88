namespace LanraVia.Db
{
    /// <summary>
    /// The kind of a drawing entity. Names of the same kind in other spellings have its value.
    /// </summary>
    public enum DrawingEntityType
    {
        None,
        Line,
        LINE = Line,
        Polyline,
        POLYLINE = Polyline,
        LineString = Polyline,
        Polygon,
        POLYGON = Polygon,
        Rectangle,
        RECTANGLE = Rectangle,
        Circle,
        CIRCLE = Circle,
        ELLIPSE,
        Point,
        POI = Point,
        Marker,
        Icon,
        Text,
        Route,
        Tour,
        TourIndicator
    }
}

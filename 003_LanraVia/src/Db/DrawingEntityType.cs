namespace LanraVia.Db
{
    public enum DrawingEntityType
    {
        Line,
        Polygon,
        Circle,
        Text,
        LineString,
        POLYGON,
        Point,
        Rectangle,
        CIRCLE,
        ELLIPSE,
        Icon,
        LINE,
        Marker,
        None,
        POI,
        POLYLINE,
        Polyline,
        RECTANGLE,
        Route,
        Tour,
        TourIndicator
    }
}

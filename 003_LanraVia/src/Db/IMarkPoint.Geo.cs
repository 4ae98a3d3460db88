using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial interface IMarkPoint
    {
        Coordinate Coordinate { get; set; }
    }
}

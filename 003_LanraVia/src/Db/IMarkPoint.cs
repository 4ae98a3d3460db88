using System;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a mark: waypoint, route waypoint or trackpoint. Pos, TotalMeters and TotalSeconds
    /// are its place in the line it belongs to.
    /// </summary>
    public partial interface IMarkPoint
    {
        double Lat { get; set; }
        double Lon { get; set; }
        int Pos { get; set; }
        int Id { get; set; }
        int IdParent { get; set; }
        double Alt { get; set; }
        double Depth { get; set; }
        double Course { get; set; }
        double Speed { get; set; }
        double TotalMeters { get; set; }
        double TotalSeconds { get; set; }
        DateTime Datetime { get; set; }
    }
}

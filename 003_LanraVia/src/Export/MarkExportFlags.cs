using System;

namespace LanraVia.Export
{
    [Flags]
    public enum MarkExportFlags
    {
        Comment = 1 << 0,
        Coordinate = 1 << 1,
        Name = 1 << 2,
        Symbol = 1 << 3,
        Distance = 1 << 4,
        Number = 1 << 5,
        TotalMeters = 1 << 6,
        TotalSeconds = 1 << 7,
        Summary = 1 << 8,
        DecimalPoint = 1 << 9,
        Profile = 1 << 10
    }
}

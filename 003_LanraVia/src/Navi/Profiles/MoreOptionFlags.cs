using System;

namespace LanraVia.Navi.Profiles
{
    [Flags]
    public enum MoreOptionFlags
    {
        FERRIES = 1 << 0,
        HIGHWAYS = 1 << 1,
        TOLL = 1 << 2,
        ABC = 1 << 3,
        PQR = 1 << 4
    }
}

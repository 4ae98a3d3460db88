using System;

namespace LanraVia.Db.Statistic
{
    [Flags]
    public enum eStatisticFlags
    {
        Area = 1 << 0,
        CountPoints = 1 << 1,
        Duration = 1 << 2,
        Length = 1 << 3
    }
}

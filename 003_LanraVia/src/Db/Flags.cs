using System;

namespace LanraVia.Db
{
    [Flags]
    public enum Flags
    {
        Selected = 1 << 0
    }
}

using System;

namespace LanraVia.Db
{
    [Flags]
    public enum eFlags
    {
        DontRenderMarkLabel = 1 << 0
    }
}

using System;

namespace LanraVia.Search
{
    [Flags]
    public enum eSearchDbFieldsFlags
    {
        titel = 1 << 0,
        cat = 1 << 1,
        docs = 1 << 2
    }
}

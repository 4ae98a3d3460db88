using System;

namespace Wj
{
    /// <summary>
    /// Hidden type references. The table of tokens is not part of the code, so a token resolves
    /// to no type.
    /// </summary>
    public static class GJG
    {
        public static RuntimeTypeHandle RP9YtD(int token)
        {
            return default;
        }
    }
}

using System;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl
    {
        /// <summary>
        /// A hidden type reference: handed on to the token table, which resolves no type.
        /// </summary>
        private static RuntimeTypeHandle kk0v(int token)
        {
            return Wj.GJG.RP9YtD(token);
        }
    }
}

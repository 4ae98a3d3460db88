using System.Collections.Generic;
using LanraVia.Dems;

namespace LanraVia.Db
{
    public static class LocalDemManager
    {
        /// <summary>
        /// The elevation models on this computer.
        /// </summary>
        public static List<LocalDem> Dems => DemTools.LocalDems ??= new List<LocalDem>();
    }
}

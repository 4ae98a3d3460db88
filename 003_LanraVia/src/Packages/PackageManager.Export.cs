using System;
using LanraVia.Db;

namespace LanraVia.Packages
{
    public partial class PackageManager
    {
        /// <summary>
        /// Writes the selection as a package file. The package format is not known here, so this
        /// fails with NotSupportedException and no file is written.
        /// </summary>
        public static void Export(Selection selection, string file)
        {
            throw new NotSupportedException("QMP packages cannot be written");
        }
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;

namespace QvxItinero
{
    /// <summary>
    /// Stand-in for the routing database compiler: the routing engine is not here, so compiling
    /// reports that it is not supported and writes nothing.
    /// </summary>
    public static class QmrTools
    {
        public static Task<string> CompileQmrMulti(List<string> files, string destinationFolder, bool driving, bool overland, bool walking, bool bicycle, bool contract, bool join, ReportProgressDelegate progress)
        {
            string message = "Compiling routing databases is not supported: no routing engine is available.";
            progress?.Invoke(message, eReportStatus.Error, 0);
            return Task.FromResult(message);
        }
    }
}

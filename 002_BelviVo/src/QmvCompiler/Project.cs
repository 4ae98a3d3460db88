using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;

namespace QmvCompiler
{
    /// <summary>
    /// Stand-in for the vector map compiler: the engine that turns map extracts into a vector map
    /// database is not here, so compiling reports that it is not supported and writes nothing.
    /// </summary>
    public class Project
    {
        public string Name { get; set; }

        public string Info { get; set; }

        public string[] Files { get; set; }

        public List<string> Renderthemes { get; set; }

        public string Tagmapping { get; set; }

        public List<string> LabelLanguages { get; set; }

        public bool CompileQmv { get; set; }

        public bool CompileQmr { get; set; }

        /// <summary>
        /// The map item of the written database; none is written here.
        /// </summary>
        public MapItem _map;

        public string DbFile { get; private set; }

        public Task<bool> Compile(ReportProgressDelegate progress, string destinationFolder, string tagmappingFolder)
        {
            progress?.Invoke("Compiling vector maps is not supported: no map compiler is available.", eReportStatus.Error, 0);
            return Task.FromResult(false);
        }
    }
}

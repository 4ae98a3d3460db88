using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;

namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// A cloud store (Dropbox, OneDrive, FTP) the program lists and downloads files from: an
    /// external data provider of files.
    /// </summary>
    public interface ICloudServices : IExternalDataProvider
    {
        ConnectionStatus Status { get; }

        string StatusText { get; }

        Task<bool> Connect();

        /// <summary>
        /// The files of the kind in the store.
        /// </summary>
        Task<List<FileProperties>> GetFiles(Subtype subtype);
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Files;

namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// A cloud store (Dropbox, OneDrive, FTP) the program lists and downloads files from.
    /// </summary>
    public interface ICloudServices
    {
        string Name { get; }

        ConnectionStatus Status { get; }

        string StatusText { get; }

        Task<bool> Connect();

        /// <summary>
        /// The files of the kind in the store.
        /// </summary>
        Task<List<FileProperties>> GetFiles(Subtype subtype);
    }
}

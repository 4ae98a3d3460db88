using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// A source and destination of records besides the databases: a GPS device, a phone, a cloud
    /// storage, an FTP server.
    /// </summary>
    public interface IExternalDataProvider
    {
        string Name { get; set; }

        Capabilities Capabilities { get; }

        /// <summary>
        /// The records of the provider; none from a provider that only stores files.
        /// </summary>
        Task<List<IMarkEx>> Receive() => Task.FromResult(new List<IMarkEx>());

        Task Send(List<IMarkEx> marks);

        Task Remove(IMarkEx markex);

        /// <summary>
        /// Copies a file of the provider to a local path.
        /// </summary>
        Task<bool> Download(FileProperties file, string localpath);

        /// <summary>
        /// The control with the options of sending the selection, null if there are none.
        /// </summary>
        object SendParameterControl(Selection selection, ReportProgressDelegate progress);
    }
}

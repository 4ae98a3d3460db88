using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;

namespace LanraVia.Gps
{
    /// <summary>
    /// A GPS device or other source of positions and marks: live positions by events, marks to
    /// receive, send and remove, files to download.
    /// </summary>
    public interface IGpsDataProvider : IDisposable
    {
        string Name { get; }

        /// <summary>
        /// The port or device path the provider was found at.
        /// </summary>
        string Source { get; }

        string Info { get; }

        string StatusText { get; }

        Capabilities Capabilities { get; }

        /// <summary>
        /// The received marks, kept in a temporary database.
        /// </summary>
        ViewModel DataAsTempViewmodel { get; set; }

        event GpsLocationChangedDelegate OnGpsLocationChanged;

        event GpsStatusChangedDelegate OnGpsStatusChanged;

        event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// Finds out what the device can do.
        /// </summary>
        Task<Capabilities> CheckCapabilities();

        Task<List<IMarkEx>> Receive();

        Task Send(List<IMarkEx> marks);

        Task Remove(IMarkEx markex);

        Task<bool> Download(FileProperties file, string localpath);

        /// <summary>
        /// The control with the options of sending the selection; null when there are none.
        /// </summary>
        object SendParameterControl(Selection selection, ReportProgressDelegate progress);
    }
}

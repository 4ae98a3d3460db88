using System;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Gps
{
    /// <summary>
    /// A GPS device or other source of positions and marks: live positions by events; as an
    /// external data provider, marks to receive, send and remove, files to download.
    /// </summary>
    public interface IGpsDataProvider : IExternalDataProvider, IDisposable
    {
        /// <summary>
        /// The port or device path the provider was found at.
        /// </summary>
        string Source { get; }

        string Info { get; }

        string StatusText { get; }

        /// <summary>
        /// The received marks, kept in a temporary database.
        /// </summary>
        ViewModel DataAsTempViewmodel { get; set; }

        /// <summary>
        /// True while the provider delivers live positions; setting it starts or stops them.
        /// </summary>
        bool GpsOnlineActive { get; set; }

        /// <summary>
        /// True when the provider already delivers live positions.
        /// </summary>
        bool IsConnected => GpsOnlineActive;

        event GpsLocationChangedDelegate OnGpsLocationChanged;

        event GpsStatusChangedDelegate OnGpsStatusChanged;

        event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// Finds out what the device can do.
        /// </summary>
        Task<Capabilities> CheckCapabilities();

        /// <summary>
        /// Starts the live positions. The port settings are those of a manually set receiver; a
        /// provider found by the device manager reads from its own source.
        /// </summary>
        void Start(string port, int baud, int timeout) => GpsOnlineActive = true;

        void Stop() => GpsOnlineActive = false;
    }
}

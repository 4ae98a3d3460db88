using System;

namespace LanraVia.Db
{
    /// <summary>
    /// What a device or storage (IExternalDataProvider) can do.
    /// </summary>
    [Flags]
    public enum Capabilities : long
    {
        None = 0,
        NoneDefined = None,
        Waypoint = 1L << 0,
        Waypoints = Waypoint,
        Route = 1L << 1,
        Routes = Route,
        Track = 1L << 2,
        Tracks = Track,
        ReceiveWaypoints = 1L << 3,
        SendWaypoints = 1L << 4,
        ReceiveRoutes = 1L << 5,
        SendRoutes = 1L << 6,
        ReceiveTracks = 1L << 7,
        SendTracks = 1L << 8,
        /// <summary>Sends its position while connected.</summary>
        GpsOnline = 1L << 9,
        LivePosition = GpsOnline,
        LiveTracking = GpsOnline,
        Location = GpsOnline,
        Pos = GpsOnline,
        SmartphoneSensors = GpsOnline,
        TransferTracks = 1L << 11,
        TransferTrainingHistory = 1L << 12,
        TransferActivites = 1L << 13,
        WriteCustomMaps = 1L << 14,
        Receive = 1L << 15,
        CanReceive = Receive,
        Send = 1L << 16,
        PointIn = 1L << 17,
        Name = 1L << 18,
        Cloud = 1L << 19,
        Settings = 1L << 20,
        QvxFileBrowser = 1L << 21,
        CanDownload = 1L << 22,
        ProvidesDatabase = 1L << 23,
        RemoteSharing = 1L << 24,
        LocalFilesFull = 1L << 25,
        KeepTransferredDate = 1L << 26,
        eSendFilter = 1L << 27,
        eReceiveFilter = 1L << 28,
        eAccountInput = 1L << 29,
        eFolderSelect = 1L << 30
    }
}

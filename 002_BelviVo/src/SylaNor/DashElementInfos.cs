using System;

namespace SylaNor
{
    /// <summary>
    /// The readings a dashboard panel can show; a panel offers some of them (AvailableInfos) and
    /// shows those set in its ElementInfos.
    /// </summary>
    [Flags]
    public enum DashElementInfos
    {
        None = 0,
        Coordinates = 1 << 0,
        Elevation = 1 << 1,
        ElevationOnline = 1 << 2,
        MagneticVariation = 1 << 3,
        DistLocationCursor = 1 << 4,
        DistMouseCursor = 1 << 5,
        TimeZoneOnline = 1 << 6,
        AddresseOnline = 1 << 7,
        RoadsurfaceOnline = 1 << 8,
        Level = 1 << 9,
        Fps = 1 << 10,
        ViewAngles = 1 << 11,
        CamZ = 1 << 12,
        GpsSpeed = 1 << 13,
        GpsCourse = 1 << 14,
        GpsAlt = 1 << 15,
        GpsTime = 1 << 16,
        GpsHorizontalAccuracy = 1 << 17,
        GpsVerticalAccuracy = 1 << 18,
        GpsSatellites = 1 << 19,
        GpsOkFix = 1 << 20,
        Info123 = 1 << 21,
        InstructionText = 1 << 22,
        InstructionIcon = 1 << 23,
        InstructionSpeech = 1 << 24,
        DistTimeToDest = 1 << 25,
        Trip = 1 << 26
    }
}

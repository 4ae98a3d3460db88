/// <summary>
/// Natives of the protocol and data-type members of ProtocolCapabilities. Module1.cs declares none
/// for them (AlmDataType reads the record directly, and the offsets of the others are not known),
/// so they are declared here in the same way; like the others they are not in the first commit.
/// </summary>
internal partial class Module1
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short GarXface4_ProtocolCapabilities_WptProtocol_get(GarXface4.ProtocolCapabilities* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short GarXface4_ProtocolCapabilities_WptDataType_get(GarXface4.ProtocolCapabilities* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short GarXface4_ProtocolCapabilities_RteProtocol_get(GarXface4.ProtocolCapabilities* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short GarXface4_ProtocolCapabilities_RteDataType_get(GarXface4.ProtocolCapabilities* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short GarXface4_ProtocolCapabilities_TrkProtocol_get(GarXface4.ProtocolCapabilities* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short GarXface4_ProtocolCapabilities_PVTProtocol_get(GarXface4.ProtocolCapabilities* p0);
}

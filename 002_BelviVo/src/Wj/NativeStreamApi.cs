using System.Runtime.CompilerServices;

namespace Wj
{
    /// <summary>
    /// Calls into the native stream library, which is not in the first commit: a handle is opened
    /// by path or device index, its values are read and written by StreamValue.
    /// </summary>
    public static class NativeStreamApi
    {
        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern nint Open(string path);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern nint Open(int index);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern void Close(ref nint stream);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern double GetValue(nint stream, StreamValue value);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern double SetValue(nint stream, StreamValue value, double newValue);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern TransformationInfoStruct GetTransformation(nint stream);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        public static extern TransformationInfoStruct SetTransformation(nint stream, TransformationInfoStruct info);
    }
}

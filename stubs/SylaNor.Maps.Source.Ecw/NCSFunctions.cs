// Stand-in for the ECW decoder wrapper (the ERDAS ECW SDK's NCS* calls): the proprietary decoder is
// served nowhere, so opening a file view reports the format as not supported.
using System;

namespace SylaNor.Maps.Source.Ecw
{
    public static class NCSFunctions
    {
        public static void Initialize()
        {
        }

        public static void Configure()
        {
        }

        public static void Shutdown()
        {
        }

        public static NCSError OpenFileView(string path, out IntPtr fileView, IntPtr refreshCallback)
        {
            throw new NotSupportedException("The ECW format is not supported: no ECW decoder is available.");
        }

        public static NCSError CloseFileView(IntPtr fileView, bool freeCachedFile)
        {
            return NCSError.NCS_SUCCESS;
        }

        public static NCSError GetViewFileInfo(IntPtr fileView, out IntPtr fileInfo)
        {
            throw new NotSupportedException("The ECW format is not supported: no ECW decoder is available.");
        }

        public static NCSError SetFileView(IntPtr fileView, uint bandCount, uint[] bandList, uint topX, uint leftY, uint bottomX, uint rightY, uint sizeX, uint sizeY)
        {
            return NCSError.NCS_FILE_OPEN_FAILED;
        }

        public static NCSError ReadViewLineBgra(IntPtr fileView, IntPtr line)
        {
            return NCSError.NCS_FILE_OPEN_FAILED;
        }

        public static NCSError GetEpsgCode(string datum, string projection, out int epsg)
        {
            epsg = 0;
            return NCSError.NCS_INCOMPATIBLE_COORDINATE_DATUM;
        }

        public static void ThrowOnError(NCSError error, string message)
        {
            if (error != NCSError.NCS_SUCCESS)
                throw new InvalidOperationException(message + ": " + error);
        }
    }
}

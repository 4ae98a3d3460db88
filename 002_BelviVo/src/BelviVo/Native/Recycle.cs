using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelviVo.Native
{
    public abstract class Recycle
    {
        private const int FO_DELETE = 0x0003;
        /// <summary>
        /// FOF_NOCONFIRMATION suppresses the shell's delete prompt.
        /// </summary>
        private const short FOF_NOCONFIRMATION = 0x0010;
        /// <summary>
        /// FOF_ALLOWUNDO makes the delete go to the Recycle Bin instead of removing permanently.
        /// </summary>
        private const short FOF_ALLOWUNDO = 0x0040;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void DeleteToRecycleBin(string folderPath)
        {
            SHFILEOPSTRUCT fileoperation = new SHFILEOPSTRUCT();

            fileoperation.wFunc = FO_DELETE;
            // pFrom must be double-null-terminated; Encoding.prop62 is appended as the terminator.
            fileoperation.pFrom = folderPath + Encoding.prop62;
            fileoperation.fFlags = FOF_ALLOWUNDO | FOF_NOCONFIRMATION;

            // The return code is ignored; failures are not reported to the caller.
            SHFileOperation(ref fileoperation);
        }

        /// <summary>
        /// Field order and CharSet must match the native SHFILEOPSTRUCT for marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.U4)]
            public int wFunc;
            public string pFrom;
            public string pTo;
            public short fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }
    }
}

/*
 * Opens a console window for the process on demand and writes one line to it, or detaches it
 * again, through the Win32 AllocConsole and FreeConsole calls.
 */
using System;
using System.Runtime.InteropServices;

namespace BelviVo.Native
{
    public class ConsoleWindow
    {
        [DllImport("Kernel32", EntryPoint = "AllocConsole")]
        public static extern void AllocConsole();

        [DllImport("Kernel32", EntryPoint = "FreeConsole")]
        public static extern void FreeConsole();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Show()
        {
            AllocConsole();
            // Console output written after AllocConsole appears in the new window.
            Console.WriteLine(Wj.SJ0.Q903(162506));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Hide() => FreeConsole();
    }
}

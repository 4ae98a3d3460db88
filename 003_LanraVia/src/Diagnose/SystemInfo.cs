using System;
using System.Runtime.InteropServices;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// The system the program runs on.
    /// </summary>
    public class SystemInfo
    {
        public string OperatingSystem { get; private set; }

        public string Framework { get; private set; }

        public string Architecture { get; private set; }

        public int ProcessorCount { get; private set; }

        public long MemoryBytes { get; private set; }

        public static SystemInfo Current()
        {
            return new SystemInfo
            {
                OperatingSystem = RuntimeInformation.OSDescription,
                Framework = RuntimeInformation.FrameworkDescription,
                Architecture = RuntimeInformation.OSArchitecture.ToString(),
                ProcessorCount = Environment.ProcessorCount,
                MemoryBytes = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes
            };
        }

        public string Summary()
        {
            return OperatingSystem + " " + Architecture + ", " + Framework + ", " + ProcessorCount + " processors, "
                + Geo.Units.FormatSizeMem(MemoryBytes) + " memory";
        }
    }
}

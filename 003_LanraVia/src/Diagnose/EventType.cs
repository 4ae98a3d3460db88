using System;

namespace LanraVia.Diagnose
{
    [Flags]
    public enum EventType
    {
        Error = 1 << 0,
        Info = 1 << 1,
        Warning = 1 << 2,
        Exception = 1 << 3,
        Debug = 1 << 4,
        SourceDetection = 1 << 5,
        BeforeSave = 1 << 6,
        Information = 1 << 7,
        Unknown = 1 << 8
    }
}

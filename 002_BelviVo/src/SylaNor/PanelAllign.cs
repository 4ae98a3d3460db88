using System;

namespace SylaNor
{
    [Flags]
    public enum PanelAllign
    {
        DynamicHeight = 1 << 0,
        DynamicWidth = 1 << 1,
        Right = 1 << 2,
        Top = 1 << 3,
        AllignTextBottom = 1 << 4,
        CenterHorizontally = 1 << 5,
        CenterTextHorizontally = 1 << 6
    }
}

using System;

namespace Wj
{
    /// <summary>
    /// A picture over a pixel buffer: rows are Stride bytes apart, ColorInfo describes a pixel.
    /// </summary>
    public interface j1X : IDisposable
    {
        nint ImageData { get; }

        int Width { get; }

        int Height { get; }

        int Stride { get; }

        FwN Size { get; }

        nBV ColorInfo { get; }

        nint GetData(int row);

        nint GetData(int row, int column);
    }
}

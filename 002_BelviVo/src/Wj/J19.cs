using System;

namespace Wj
{
    /// <summary>
    /// A picture of TColor pixels over a buffer it does not own: disposing it runs the release
    /// callback once, handing it the owner object (for example the pin handle of an array).
    /// </summary>
    public class J19<TColor> : j1X where TColor : struct
    {
        private object _owner;
        private Action<object> _release;

        public J19(nint data, int width, int height, int stride, object owner, Action<object> release)
        {
            ImageData = data;
            Width = width;
            Height = height;
            Stride = stride;
            _owner = owner;
            _release = release;
        }

        public nint ImageData { get; private set; }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public FwN Size => new FwN(Width, Height);

        public nBV ColorInfo => nBV.U0A<TColor>();

        public nint GetData(int row)
        {
            return ImageData + row * Stride;
        }

        public nint GetData(int row, int column)
        {
            return ImageData + row * Stride + column * ColorInfo.W0f();
        }

        /// <summary>
        /// Pins the array and wraps it; see Y6L.mTd.
        /// </summary>
        public static J19<TColor> JiJ(TColor[,] array)
        {
            return Y6L.mTd<TColor>(array);
        }

        public void Dispose()
        {
            Action<object> release = _release;
            _release = null;
            ImageData = IntPtr.Zero;
            if (release != null)
            {
                release(_owner);
            }
            _owner = null;
            GC.SuppressFinalize(this);
        }
    }
}

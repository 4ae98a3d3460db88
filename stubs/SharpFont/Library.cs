// Replacement for Library of SharpFont: a FreeType library instance (FT_Library).
using System;

namespace SharpFont
{
    public class Library : IDisposable
    {
        public Library()
        {
            FT.Check(FT.FT_Init_FreeType(out IntPtr handle));
            Handle = handle;
        }

        internal IntPtr Handle { get; private set; }

        public bool IsDisposed => Handle == IntPtr.Zero;

        /// <summary>
        /// Frees the library with every face made from it.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                FT.FT_Done_FreeType(Handle);
                Handle = IntPtr.Zero;
            }
        }
    }
}

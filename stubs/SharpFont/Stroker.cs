// Replacement for Stroker of SharpFont: FreeType's outline stroker (FT_Stroker).
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    public enum StrokerLineCap
    {
        Round = 1
    }

    public enum StrokerLineJoin
    {
        Round = 0
    }

    public class Stroker
    {
        public Stroker(Library library)
        {
            FT.Check(FT.FT_Stroker_New(library.Handle, out IntPtr handle));
            Handle = handle;
        }

        internal IntPtr Handle { get; }

        /// <summary>
        /// Radius in 26.6 pixels; the miter limit in 16.16 only counts for miter joins.
        /// </summary>
        public void Set(int radius, StrokerLineCap lineCap, StrokerLineJoin lineJoin, int miterLimit)
        {
            FT.FT_Stroker_Set(Handle, new CLong(radius), (int)lineCap, (int)lineJoin, new CLong(miterLimit));
        }
    }
}

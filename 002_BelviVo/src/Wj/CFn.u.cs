/*
 * Holds a font description whose fields are filled by the native InitFont call, so their declared
 * order is the layout that native code writes into. The constructor zeroes the struct and hands it
 * to InitFont; three static presets share one face and differ only in vertical scale. Both
 * measuring methods pass the struct by reference to GetTextSize.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wj
{
    public struct CFn
    {
        IntPtr fontName;
        Wj.bF2 color;
        public Wj.zFP idO;
        IntPtr asciiTable;
        IntPtr greekTable;
        IntPtr cyrillicTable;
        public float Udo;
        public float PdE;
        public float ndC;
        public int MdN;
        float dx;
        Wj.QFh lineType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFn(Wj.zFP fontFace, double horizontalScale, double verticalScale, int thickness = 1)
        {
            // Clearing every field first means nothing stale reaches InitFont, which is then
            // called with zero shear and line type L8.
            this = default;
            CvNative.InitFont(ref this, fontFace, horizontalScale, verticalScale, 0, thickness, Wj.QFh.L8);
        }
        public static CFn Udz;
        public static CFn ls7;
        public static CFn Ls9;
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CFn()
        {
            Udz = new Wj.CFn(Wj.zFP.HersheyDuplex, 1, 2, 1);
            ls7 = new Wj.CFn(Wj.zFP.HersheyDuplex, 1, 0.5, 1);
            Ls9 = new Wj.CFn(Wj.zFP.HersheyDuplex, 1, 0.25, 1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Wj.FwN udU(string text, ref int baseline)
        {
            Wj.FwN size = default;
            Wj.CvNative.GetTextSize(text, ref this, ref size, ref baseline);
            return size;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TdD(string text, out int width, out int height, out int baseline)
        {
            Wj.FwN size = default;
            // baseline is an out parameter, so it has to be assigned before it can be passed by
            // ref.
            baseline = 0;
            Wj.CvNative.GetTextSize(text, ref this, ref size, ref baseline);
            height = size.UZP();
            width = size.Width;
        }
    }
}

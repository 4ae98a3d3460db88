/*
 * Holds a two-dimensional grid of three-byte pixels and produces edited versions of it: flips and
 * field swaps, pasting a grid of another pixel type, resizing, right-angle and free rotation, and
 * cropping. The grid is always reached through tdS and replaced through CdB, so operations that
 * reassign it change this instance, while jdx, ldp, kdG, XdM, jdt and NdH return either this
 * instance or a new one. Resizing, rotation and cropping wrap the grids in J19 objects and
 * IplImage views, hand them to BFg or apa, then dispose every wrapper in finally blocks, target
 * first and then source.
 */
using System;

namespace Wj
{
    public class jFG
    {
        /// <summary>
        /// Indexed as [row, column], so the first dimension is the height and the second the width.
        /// </summary>
        private s3F<byte>[,] pixels;

        public s3F<byte>[,] tdS() { return pixels; }
        public void CdB(s3F<byte>[,] a) { pixels = a; }

        public int Width => Y6L.Width<s3F<byte>>(tdS());
        public int Rd4() { return Y6L.KTb<s3F<byte>>(tdS()); }
        public int GdV() { return 3; }

        /// <summary>
        /// a is the width and b the height; the array is allocated as [b, a] to keep the row-first
        /// layout.
        /// </summary>
        public jFG(int a, int b)
        {
            RJo.KP9YRz();
            { CdB(new s3F<byte>[b, a]); }
        }

        public jFG(s3F<byte>[,] a)
        {
            RJo.KP9YRz();
            CdB(a);
        }

        public jFG(byte[] a)
        {
            RJo.KP9YRz();
            CdB(g1i.ToBgrArray(a));
        }

        /// <summary>
        /// a replaces the grid with the GpV.gTj result for ept.Horizontal; b then maps every pixel
        /// through SwapRedBlue. When both are true the mapping runs on the already replaced grid.
        /// </summary>
        public void Tdy(bool a, bool b)
        {
            if (a) { CdB(GpV.gTj(tdS(), ept.Horizontal)); }
            if (b) { CdB(YpY.OTt<s3F<byte>, s3F<byte>>(tdS(), new upC<s3F<byte>, s3F<byte>>(SwapRedBlue))); }
        }

        /// <summary>
        /// Exchanges the E0o and C0C fields and carries J0E over unchanged.
        /// </summary>
        private void SwapRedBlue(s3F<byte> a, ref s3F<byte> b) { b.E0o = a.C0C; b.J0E = a.J0E; b.C0C = a.E0o; }

        public void ddv(ABj a, int b, int c)
        {
            { Paste((H3X<byte>[,])GetSource(a), b, c); }
        }

        /// <summary>
        /// Clips the source against the target using flat offsets, where row r and column x map to
        /// r * width + x. A negative c skips source rows and a positive c moves the target start
        /// down; b does the same for columns. For a 4x3 source on a 10x10 target with b = -1 and c
        /// = 2, the target offset is 20 and the source offset 1, with 3 rows of 3 columns each, so
        /// copying starts at target row 2, column 0 from source row 0, column 1.
        /// </summary>
        private void Paste(H3X<byte>[,] a, int b, int c)
        {
            int targetOffset = 0;
            int targetHeight = Rd4();
            int targetWidth = Width;
            int sourceOffset = 0;
            int sourceHeight = Y6L.KTb<H3X<byte>>(a);
            int sourceWidth = Y6L.Width<H3X<byte>>(a);
            int columns = sourceWidth;
            int rows = sourceHeight;
            if (c < 0)
            {
                sourceOffset += AbsoluteValue(c) * sourceWidth;
                rows -= AbsoluteValue(c);
            }
            else if (c > 0)
            {
                targetOffset += c * targetWidth;
                if (c + rows > targetHeight) { rows = targetHeight - c; }
            }
            if (b < 0)
            {
                sourceOffset += AbsoluteValue(b);
                columns -= AbsoluteValue(b);
            }
            else if (b > 0)
            {
                targetOffset += b;
                if (b + sourceWidth > targetWidth) { columns = targetWidth - b; }
            }
            // Nothing overlaps the target, so the target is left unchanged.
            if (columns < 1 || rows < 1) { return; }
            // A negative c or b leaves rows or columns unchecked against the target above; these
            // caps bound them by the target size.
            if (rows > Rd4()) { rows = Rd4(); }
            if (columns > Width) { columns = Width; }
            // Turns flat offsets back into row and column, then builds each target pixel from the
            // tPf, QPH and LPn fields of the source pixel, in that order.
            var copyRow = new Action<int, int, int>((destptr, srcptr, count) =>
            {
                int targetRow = destptr / targetWidth;
                int targetColumn = destptr % targetWidth;
                int sourceRow = srcptr / sourceWidth;
                int sourceColumn = srcptr % sourceWidth;
                for (int k = 0; k < count; k++)
                {
                    var pixel = a[sourceRow, sourceColumn + k];
                    tdS()[targetRow, targetColumn + k] = new s3F<byte>(pixel.tPf, pixel.QPH, pixel.LPn);
                }
            });
            for (int row = 0; row < rows; row++)
            {
                copyRow(targetOffset, sourceOffset, columns);
                sourceOffset += sourceWidth;
                targetOffset += targetWidth;
            }
        }

        /// <summary>
        /// Returns this instance when the size is unchanged or either side is zero; otherwise it
        /// builds a new, resized instance.
        /// </summary>
        public jFG jdx(int a, int b)
        {
            if (a == Width && b == Rd4()) { return this; }
            if (a == 0 || b == 0) { return this; }
            return Resize(a, b);
        }

        /// <summary>
        /// Scales the longer side to a and the other side in proportion. For a 400x200 grid and a =
        /// 100, the ratio is 2, giving 100x50. Returns this when a is not positive or exceeds the
        /// longer side.
        /// </summary>
        public jFG ldp(int a) { int c, e; if (a <= 0) { return this; } if (a > Larger(Width, Rd4())) { return this; } if (Width <= Rd4()) { e = a; float b = (float)((float) Width / (float) Rd4()); c = (int)(a * b); } else { var b = (float)((float) Width / (float) Rd4()); c = a; e = (int)(a / b); } return Resize(c, e); }

        /// <summary>
        /// The new instance is sized a by b before its grid is wrapped, so BFg.Lsv receives views
        /// of both sizes.
        /// </summary>
        private jFG Resize(int a, int b)
        {
            jFG result = new jFG(a, b);
            J19<s3F<byte>> source = Y6L.mTd<s3F<byte>>(tdS());
            J19<s3F<byte>> target = null;
            try
            {
                IplImage sourceView = Wrap(source);
                target = Y6L.mTd<s3F<byte>>(result.tdS());
                try
                {
                    IplImage targetView = Wrap(target);
                    BFg.Lsv(sourceView, targetView, xFt.Default);
                }
                finally
                {
                    if (target != null) { DisposeObject(target); }
                }
            }
            finally
            {
                if (source != null) { DisposeObject(source); }
            }
            return result;
        }

        /// <summary>
        /// Only 90, 180, 270 and -90 degrees are handled; any other angle returns this unchanged.
        /// For 90 and 270, a grid narrower than it is tall also comes back unchanged.
        /// </summary>
        public jFG kdG(double a)
        {
            if (a == 270.0 || a == -90.0)
            {
                if (Width < Rd4()) { return this; }
                return new jFG(GpV.gTj(GpV.JTO(tdS()), ept.Vertical));
            }
            if (a == 180.0) { return new jFG(GpV.gTj(tdS(), ept.Both)); }
            if (a == 90.0)
            {
                if (Width < Rd4()) { return this; }
                return new jFG(GpV.gTj(GpV.JTO(tdS()), ept.Horizontal));
            }
            return this;
        }

        /// <summary>
        /// The result has the same width and height as this grid, whatever the angle.
        /// </summary>
        public jFG XdM(double a)
        {
            jFG result = new jFG(Width, Rd4());
            J19<s3F<byte>> source = Y6L.mTd<s3F<byte>>(tdS());
            J19<s3F<byte>> target = null;
            try
            {
                IplImage sourceView = Wrap(source);
                target = Y6L.mTd<s3F<byte>>((s3F<byte>[,])GetPixels(result));
                try
                {
                    IplImage targetView = Wrap(target);
                    RotateInto(sourceView, targetView, a);
                }
                finally
                {
                    if (target != null) { DisposeObject(target); }
                }
            }
            finally
            {
                if (source != null) { DisposeObject(source); }
            }
            return result;
        }

        /// <summary>
        /// Rotates first, then crops the rotated grid to the centred rectangle that GetCropArea
        /// computes from the angle and that grid's size.
        /// </summary>
        public jFG jdt(double a)
        {
            jFG rotated = XdM(a);
            qwJ area = GetCropArea(a, GetWidth(rotated), GetHeight(rotated));
            return (jFG)Crop(rotated, area.paH(), area.kaB(), area.Width, area.La8());
        }

        /// <summary>
        /// a is in degrees and b, c are the width and height. At a = 0, normalized is 0, both
        /// insets are 0, and the area is the whole grid at (0, 0).
        /// </summary>
        private qwJ GetCropArea(double a, int b, int c)
        {
            double angle = a * 0.017453292519943295;
            // When the quarter-turn index of the angle is odd, the angle is reflected to pi minus
            // itself before it is reduced.
            if (((int)Floor(angle / 1.5707963267948966) & 3 & 1) != 0) { angle = 3.141592653589793 - angle; }
            // Reduces the angle into the range from 0 up to pi, also for negative input.
            double normalized = ((angle % 3.141592653589793) + 3.141592653589793) % 3.141592653589793;
            double boundsWidth = b * Cos(normalized) + c * Sin(normalized);
            double boundsHeight = b * Sin(normalized) + c * Cos(normalized);
            double diagonalAngle = b >= c ? Atan2(boundsHeight, boundsWidth) : Atan2(boundsWidth, boundsHeight);
            double opposite = 3.141592653589793 - normalized - diagonalAngle;
            int longSide = b < c ? c : b;
            double insetY = longSide * Cos(normalized) * Sin(normalized) / Sin(opposite) * Cos(diagonalAngle);
            double insetX = insetY * Tan(diagonalAngle);
            int width = (int)(boundsWidth - 2.0 * insetX);
            int height = (int)(boundsHeight - 2.0 * insetY);
            // Centres the area by subtracting half its size from half the grid size, using integer
            // division.
            int left = b / 2 - width / 2;
            int top = c / 2 - height / 2;
            return new qwJ(left, top, width, height);
        }

        /// <summary>
        /// a and b are the left and top, c the width and d the height of the area; the result is
        /// allocated at c by d.
        /// </summary>
        public jFG NdH(int a, int b, int c, int d)
        {
            qwJ area = new qwJ(a, b, c, d);
            jFG result = new jFG(area.Width, area.La8());
            J19<s3F<byte>> source = Y6L.ATs<s3F<byte>>(tdS(), area);
            try
            {
                var target = default(J19<s3F<byte>>);
                try { apa.rT2(source, (target = Y6L.mTd<s3F<byte>>(result.tdS()))); }
                finally { if (target != null) ((IDisposable)target).Dispose(); }
            }
            finally
            {
                if (source != null) { DisposeObject(source); }
            }
            return result;
        }

        public void Cdn(string a = "") { }
        public void Xdg(string a) { }

        /// <summary>
        /// Each static helper casts its object argument, so an argument of another type throws
        /// InvalidCastException.
        /// </summary>
        internal static object GetSource(object a) { return ((ABj)a).l6a(); }
        internal static int AbsoluteValue(int a) { return Math.Abs(a); }
        internal static int Larger(int a, int b) { return Math.Max((int)(a), (int)(b)); }
        internal static IplImage Wrap(object a) { return IplImageExtensions.ToIplImage(a); }
        internal static void DisposeObject(object a) { ((IDisposable)a).Dispose(); }
        internal static object GetPixels(object a) { return ((jFG)a).tdS(); }
        internal static void RotateInto(IplImage a, IplImage b, double c) { BFg.Ssy(a, b, c); }
        internal static int GetWidth(object a) { return ((jFG)a).Width; }
        internal static int GetHeight(object a) { return ((jFG)a).Rd4(); }
        internal static object Crop(object a, int b, int c, int d, int e) { return ((jFG)a).NdH(b, c, d, e); }
        internal static double Floor(double a) { return Math.Floor(a); }
        internal static double Cos(double a) { return Math.Cos(a); }
        internal static double Sin(double a) { return Math.Sin(a); }
        internal static double Atan2(double a, double b) { return Math.Atan2(a, b); }
        internal static double Tan(double a) { return Math.Tan(a); }
    }
}

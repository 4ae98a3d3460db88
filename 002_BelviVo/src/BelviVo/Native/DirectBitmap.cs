/*
 * Wraps a 32-bit premultiplied-ARGB GDI+ Bitmap around a managed int array, so pixels can be read
 * and written as plain array elements without locking the bitmap. The array stays pinned for the
 * object's lifetime, so the address given to the Bitmap stays valid. Dispose must be called to
 * release the Bitmap and then unpin the array. CreateImage passes the same pinned handle and array
 * to another image type, so that object shares these pixels and depends on them staying pinned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BelviVo.Native
{
    public class DirectBitmap : IDisposable
    {
        public Bitmap Bitmap { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public int[] Bits { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public bool Disposed { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public int Height { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public int Width { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        protected GCHandle BitsHandle { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DirectBitmap(int width, int height)
        {
            Width = width;
            Height = height;
            // One int per pixel in row-major order, so the array doubles as the Bitmap's pixel
            // buffer.
            Bits = new int[width * height];
            // Pinning stops the garbage collector from moving the array while the Bitmap reads
            // from its raw address.
            BitsHandle = System.Runtime.InteropServices.GCHandle.Alloc(Bits, System.Runtime.InteropServices.GCHandleType.Pinned);
                // The stride is width*4 bytes because each pixel is one 4-byte int and rows are
                // packed with no padding; for example, width 10 gives stride 40.
                Bitmap = new Bitmap(width, height, width * 4, PixelFormat.Format32bppPArgb, BitsHandle.AddrOfPinnedObject());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPixel(int x, int y, Color colour)
        {
            // Row-major index: (3, 2) in a width-10 bitmap gives 23. x is not checked against
            // Width, so x=12 there lands on (2, 3); an index past the array throws
            // IndexOutOfRangeException.
            int            index  = (x + (y * Width));
            int            col    = colour.ToArgb();
            Bits[index] = col;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Drawing.Color GetPixel(int x, int y)
        {
            int            index  = (x + (y * Width));
            int            col    = Bits[index];
            // Unpacks the stored int into alpha, red, green and blue, the reverse of ToArgb in
            // SetPixel.
            System.Drawing.Color result = System.Drawing.Color.FromArgb(col);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Wj.ABj CreateImage()                                                             => new Wj.ABj(BitsHandle, Bits, Width, Height, false, false);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Refresh()                                                                         { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Makes repeated Dispose calls harmless; freeing the same GCHandle twice would throw.
            if (Disposed) return;
            Disposed = true;
            // The Bitmap is released before the array is unpinned, so it never refers to a buffer
            // that can move.
            Bitmap.Dispose();
            BitsHandle.Free();
        }
    }
}

/*
 * Describes an image as a flat struct of fixed-size fields, where the order of the fields is the
 * memory layout. It is filled either from a j1X image through the internal constructor or by
 * copying from native memory in FromPointer. The constructor gets Depth from a delegate the caller
 * passes in, so the mapping from color type to depth is kept outside this struct.
 */
namespace Wj {
    using System;
    using System.Runtime.InteropServices;
    
    public unsafe partial struct IplImage {
        
        public int Size;
        
        public int Id;
        
        public int ChannelCount;
        
        public int AlphaChannel;
        
        public Obo Depth;
        
        public fixed byte ColorModel[4];
        
        public fixed byte ChannelSeq[4];
        
        public IbG DataOrder;
        
        public fbP Origin;
        
        public int Align;
        
        public int Width;
        
        public int Height;
        
        public nint Roi;
        
        public nint MaskRoi;
        
        public nint ImageId;
        
        public nint TileInfo;
        
        public int ImageSize;
        
        public nint ImageData;
        
        public int WidthStep;
        
        public fixed int BorderMode[4];
        
        public fixed int BorderConst[4];
        
        public nint ImageDataOrigin;
        
        internal IplImage(j1X image, Func<Type, Obo> depthOf) : this() {
            // sizeof measures this struct's own layout, so adding, removing or resizing any field
            // changes Size and also what FromPointer copies.
            this.Size = sizeof(IplImage);
            this.Id = 0;
            this.Align = 4;
            this.AlphaChannel = 0;
            this.DataOrder = default(IbG);
            this.Origin = default(fbP);
            this.Roi = IntPtr.Zero;
            this.MaskRoi = IntPtr.Zero;
            this.ImageId = IntPtr.Zero;
            this.TileInfo = IntPtr.Zero;
            this.ImageDataOrigin = IntPtr.Zero;
            nBV colorInfo = image.ColorInfo;
            // Takes the largest of 8 or 4 that divides the stride, otherwise 0: a stride of 16
            // gives 8, 12 gives 4 and 6 gives 0.
            this.Align = (((image.Stride % 8) == 0) 
                            ? 8 
                            : (((image.Stride % 4) == 0) 
                                ? 4 
                                : 0));
            this.Depth = depthOf(colorInfo.D0I());
            this.ChannelCount = colorInfo.X0L();
            this.Width = image.Width;
            this.Height = image.Height;
            this.WidthStep = image.Stride;
            // The whole buffer includes row padding: a stride of 12 and a height of 10 give 120.
            this.ImageSize = (image.Stride * image.Height);
            this.ImageData = image.ImageData;
        }
        
        public static IplImage FromPointer(nint pointer) {
            // A zero pointer gives the all-default struct, which ToImage treats as no image.
            if (pointer.Equals(IntPtr.Zero)) {
                return default(IplImage);
            }
            return ((IplImage)(Marshal.PtrToStructure(pointer, typeof(IplImage))));
        }
    }
}

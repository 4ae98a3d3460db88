// Replacement for TIFFTAG of the LibTIFF wrapper (LibTiffNet): the libtiff tag numbers read here.
namespace LibTiffNet
{
    public enum TIFFTAG
    {
        IMAGEWIDTH = 256,
        IMAGELENGTH = 257,
        BITSPERSAMPLE = 258,
        SAMPLESPERPIXEL = 277,
        ROWSPERSTRIP = 278,
        TILEWIDTH = 322,
        TILELENGTH = 323
    }
}

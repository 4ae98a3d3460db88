// Stand-in for OpenCV's CvFont (the C API font of cvInitFont/cvPutText): the program draws its
// text through its own OpenCV calls, so this font only carries its settings.
namespace Img32
{
    public enum FontFace
    {
        HersheyDuplex = 2
    }

    public class CvFont
    {
        public CvFont(FontFace fontFace, double hscale, double vscale, int thickness)
        {
        }
    }
}

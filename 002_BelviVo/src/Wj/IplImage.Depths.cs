namespace Wj
{
    public partial struct IplImage
    {
        public enum Obo
        {
            Depth8U = 8,
            Depth16U = 16,
            Depth32F = 32,
            Depth64F = 64,
            Depth8S = unchecked((int)0x80000008),
            Depth16S = unchecked((int)0x80000010),
            Depth32S = unchecked((int)0x80000020)
        }
    }
}

namespace Wj
{
    /// <summary>
    /// Four-channel scalar of the native routines (blue, green, red, alpha).
    /// </summary>
    public struct bF2
    {
        public double isl;
        public double usQ;
        public double csF;
        public double LsK;
    }
}

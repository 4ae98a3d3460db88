namespace Wj
{
    /// <summary>
    /// Managed resize method of YFe.g5W: aQk (nearest neighbour, OFk) or Cdd (bilinear,
    /// PixelFormatConverter).
    /// </summary>
    public enum xF0
    {
        NearestNeighbor = 0,
        aQk = NearestNeighbor,
        Cdd = 1
    }
}

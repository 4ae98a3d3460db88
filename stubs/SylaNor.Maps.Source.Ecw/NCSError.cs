// Stand-in for NCSError of the ECW decoder wrapper (the decoder's error codes).
namespace SylaNor.Maps.Source.Ecw
{
    public enum NCSError
    {
        NCS_SUCCESS = 0,
        NCS_FILE_OPEN_FAILED = 4,
        NCS_INCOMPATIBLE_COORDINATE_DATUM = 54
    }
}

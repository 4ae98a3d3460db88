// Stand-in for NCSFileInfo of the ECW decoder wrapper: the header fields of an ECW file view that
// the reader shows.
using System.Runtime.InteropServices;

namespace SylaNor.Maps.Source.Ecw
{
    public enum NCSCellSizeUnitType
    {
        ECW_CELL_UNITS_INVALID = 0,
        ECW_CELL_UNITS_METERS = 1,
        ECW_CELL_UNITS_DEGREES = 2,
        ECW_CELL_UNITS_FEET = 3
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NCSFileInfo
    {
        public uint nSizeX;
        public uint nSizeY;
        public ushort nBands;
        public ushort nCompressionRate;
        public NCSCellSizeUnitType eCellSizeUnits;
        public double fCellIncrementX;
        public double fCellIncrementY;
        public double fOriginX;
        public double fOriginY;
        [MarshalAs(UnmanagedType.LPStr)]
        public string szDatum;
        [MarshalAs(UnmanagedType.LPStr)]
        public string szProjection;
        public double fCWRotationDegrees;
        public int eColorSpace;
        public int eCellType;
        public ushort nFormatVersion;
    }
}

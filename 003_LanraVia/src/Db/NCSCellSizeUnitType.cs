namespace LanraVia.Db
{
    public enum NCSCellSizeUnitType
    {
        ECW_CELL_UNITS_DEGREES
    }
}

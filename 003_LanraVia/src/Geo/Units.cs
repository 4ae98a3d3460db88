namespace LanraVia.Geo
{
    public static class Units
    {
        public enum eSizeUnit
        {
        }

        public enum eUnits
        {
            Pixel,
            typMeterDegree
        }
    }
}

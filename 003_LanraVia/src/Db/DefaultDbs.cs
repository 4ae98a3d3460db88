namespace LanraVia.Db
{
    public static class DefaultDbs
    {
        public enum DbType
        {
            DataSources,
            Maps,
            MyLocations,
            Navi,
            Online,
            Poi,
            Qvw,
            TrackView,
            UserInputs,
            ViewModel
        }

        public class GetTable
        {
        }

        public enum TableType
        {
            AddressesOsm,
            MyLocations,
            NaviRoutes,
            Overlay,
            Poi,
            Routes
        }
    }
}

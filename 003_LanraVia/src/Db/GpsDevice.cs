using LanraVia.Gps;

namespace LanraVia.Db
{
    /// <summary>
    /// A GPS device (or phone, sensor) as the explorer shows it; Source is the folder its data
    /// is kept in.
    /// </summary>
    public class GpsDevice : FileItem
    {
        public GpsDevice(IGpsDataProvider a_provider, string a_folder)
        {
            Gps = a_provider;
            ExternalDataProvider = a_provider as IExternalDataProvider;
            Name = ExternalDataProvider?.Name;
            Source = a_folder;
        }

        public IGpsDataProvider Gps { get; }
    }
}

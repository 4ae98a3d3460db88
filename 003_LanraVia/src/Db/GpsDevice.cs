using LanraVia.Gps;

namespace LanraVia.Db
{
    /// <summary>
    /// A GPS device (or phone, sensor) as the explorer shows it; Source is the folder its data
    /// is kept in.
    /// </summary>
    public class GpsDevice : IMark
    {
        public GpsDevice(IGpsDataProvider a_provider, string a_folder)
        {
            Provider = a_provider;
            Source = a_folder;
        }

        public IGpsDataProvider Provider { get; }

        /// <summary>
        /// The device as a source and destination of records.
        /// </summary>
        public IExternalDataProvider Gps => Provider as IExternalDataProvider;

        public int Id { get; set; }
        public int IdCat { get; set; }
        public string Name { get => Gps?.Name; set { if (Gps != null) Gps.Name = value; } }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public Links Links { get; set; }

        public GpsDevice Clone => (GpsDevice)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}

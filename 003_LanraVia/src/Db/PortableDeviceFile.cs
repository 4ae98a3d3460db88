using System;

namespace LanraVia.Db
{
    /// <summary>
    /// A file on a portable device (phone, camera) as the device lists it.
    /// </summary>
    public class PortableDeviceFile
    {
        public string Id { get; set; }
        public string Filename { get; set; }
        public DateTime DateTime { get; set; }
        public ulong SizeBytes { get; set; }
    }
}

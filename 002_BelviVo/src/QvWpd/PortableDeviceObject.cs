using System;

namespace QvWpd
{
    /// <summary>
    /// An object on a portable device; Id is its path below the device's storage root.
    /// </summary>
    public class PortableDeviceObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Filename { get; set; }
        public DateTime DateTime { get; set; }
        public long SizeBytes { get; set; }
    }
}

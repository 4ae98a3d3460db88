using System.Collections.Generic;

namespace QvWpd
{
    /// <summary>
    /// A folder on a portable device; Files holds its content as last listed by FindObjects.
    /// </summary>
    public class PortableDeviceFolder : PortableDeviceObject
    {
        public List<PortableDeviceObject> Files { get; } = new List<PortableDeviceObject>();
    }
}

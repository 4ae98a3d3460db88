using System.Collections.Generic;
using LanraVia.Gps;

namespace LanraVia.Db
{
    /// <summary>
    /// The device list has changed: the providers now found and those closed.
    /// </summary>
    public delegate void DeviceListChangedDelegate(List<IGpsDataProvider> providers, List<IGpsDataProvider> closed);
}

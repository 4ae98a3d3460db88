/*
 * Base for device types, each of which must supply its native device pointer.
 */
using GarXface4;

namespace GarXface.Devices
{
	public abstract class GpsDevice
    {
        public GpsDevice()
        {
        }

        internal abstract unsafe GarXface4.GpsDevice* GetDevice();
    }
}

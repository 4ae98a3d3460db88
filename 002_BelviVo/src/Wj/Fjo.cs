using System;

namespace Wj
{
    /// <summary>
    /// The demo edition (offered only where the OEM allows a demo). Its feature list is not in the
    /// program's sources: it allows only Qjd.Basic.
    /// </summary>
    public class Fjo : gjz
    {
        public static Fjo wQY()
        {
            return new Fjo();
        }

        /// <summary>
        /// The demo module of a device: activated there from the device's registration on, never
        /// ordered, so it licenses nothing.
        /// </summary>
        public static Uc NQq(int deviceId, DateTime created)
        {
            Uc module = new Uc { Created = created };
            module.bn(new l7I { DeviceId = deviceId, Created = created });
            return module;
        }
    }
}

/*
 * Activates a client's modules on one device: each module still at the default activation status
 * gets a saved activation record, and after each successful activation the personal data is passed
 * to jjF.c98.
 */
using System;
using System.Threading.Tasks;

using QvxUserShared;
using System.Collections.Generic;

namespace Wj
{
    internal partial class P7B
    {
        public static async Task<bool> oKK(Uc module, int clientid, int deviceid, List<Uc> modules)
        {
            // Any status other than the enum default returns false and leaves the module
            // unchanged.
            if (module.ActivationStatus != default(QvxUserShared.User.ModuleActivationStatus))
            {
                return false;
            }

            // Reassigns the module to this client and takes a fresh id from XK0.
            if (module.ClientId != clientid || module.Id == 0)
            {
                module.ClientId = clientid;
                module.Id = await XK0(module);
            }

            l7I activation = new l7I();
            activation.Created = module.AC() ? module.Created : DateTime.Now;
            activation.ModuleId = module.Id;
            activation.ClientId = clientid;
            activation.DeviceId = deviceid;
            activation.Id = await YKd(activation);

            // Only a positive id from YKd counts as success.
            if (activation.Id > 0)
            {
                module.bn(activation);
                return true;
            }
            return false;
        }

        public static async Task bYK(Jj3 personaldata)
        {
            foreach (Uc module in personaldata.Modules)
            {
                if (await oKK(module, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
                {
                    // Runs once per successful activation, so several times if several modules
                    // activate.
                    jjF.c98(personaldata);
                }
            }
        }
    }
}

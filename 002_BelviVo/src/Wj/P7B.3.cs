/*
 * Async helpers that register a customer's client record, add or reuse a module for a device
 * record, refresh options on selected modules and send a module, client and device link. Each
 * awaits other P7B members and writes returned ids or data back onto the objects passed in.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using Fji;

namespace Wj
{
    internal partial class P7B
    {
        private static async Task<bool> UpdatePersonalData(Jj3 personaldata, LanraVia.User.Authentification auth)
        {
            // Any nonzero ClientId, even a negative one, counts as already set, so no request is
            // made.
            if (personaldata.ClientId != 0)
                return true;
            // Without a positive JtlKunde nothing is saved and the method reports failure.
            if (personaldata.JtlKunde <= 0)
                return false;
            a7O request = new a7O();
            request.JtlKunde = personaldata.JtlKunde;
            request.Email = auth.Username;
            // The returned id is stored even when it is zero or negative, but only a positive id
            // yields true.
            personaldata.ClientId = await P7B.SaveClient(request);
            return personaldata.ClientId > 0;
        }

        private static async Task<Uc> AddModule(L76 devicerecord)
        {
            Uc module = (Uc) Fjo.NQq(devicerecord.Id, devicerecord.Created);
            // clientid stays 0 and is passed unchanged in both branches below.
            int clientid = 0;
            // A module found by serial is reused and returned instead of the newly built one, so
            // no duplicate is saved.
            Uc existing = await P7B.XKP(module.Serial);
            if (existing != null)
            {
                await P7B.qK5(existing, clientid, devicerecord.Id);
                return existing;
            }
            module.Id = await P7B.XK0(module);
            await P7B.oKK(module, clientid, devicerecord.Id, new List<Uc>());
            return module;
        }

        private static async Task UpdateModuleOptions(List<Uc> modules)
        {
            foreach (Uc uc in modules)
            {
                // Only modules where AC() is false and Pj() is true are passed on, awaited one at
                // a time.
                if (!uc.AC() && uc.Pj())
                    await P7B.YKd(uc.RS());
            }
        }

        private static async Task ChangeModule(
          Uc module,
          int clientid,
          int deviceid)
        {
            l7I l7I = new l7I();
            l7I.MoId = module.Id;
            l7I.ClientId = clientid;
            l7I.DeviceId = deviceid;
            l7I data = await P7B.VKA<l7I>(Aji.a(173148), HelperX.SerialiseJsonStringFull<l7I>(l7I));
            // A null response leaves module unchanged.
            if (data != null)
                P7B.vkBG(module, data);
        }
    }
}

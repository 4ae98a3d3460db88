/*
 * Implements three account operations on the partial HFA class: verifying an encoded activation
 * code, refreshing the account, and submitting serial and article pairs. Each operation invokes
 * ubD with true before its work and with false after it. Each one finishes by invoking vbj and
 * calling wbr. Verification and submission both save through jjF.c98 and return a string built up
 * one entry at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using BelviVo;

namespace Wj {
    public partial class HFA {
        public async Task<string> VerifyActivationCodeAsync(string activationcode64) {
            // HjB.elQ decodes the code. If its ID differs from the account's Ybv().Code, a fixed
            // message is returned before ubD is raised or any state changes.
            HjB.vb1 activation = HjB.elQ(activationcode64);
            if (activation.ID != QvxApp.AccountManager.Ybv().Code) {
                return (string)SJ0.Q903(173512);
            }
            ubD?.Invoke(true);
            string result = "";
            // The activation's device and client IDs overwrite the account's, and the module list
            // is replaced, so any modules held before are dropped.
            QvxApp.AccountManager.jbM().DeviceId = activation.DeviceId;
            QvxApp.AccountManager.jbM().ClientId = activation.ClientId;
            QvxApp.AccountManager.jbM().Modules = new List<Uc>();
            List<HjB.vb1.LJw>.Enumerator enumerator = activation.Modules.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    HjB.vb1.LJw item = enumerator.Current;
                    // Each decoded module becomes a new Uc dated today, with MaxUsage 1 and one
                    // activation record.
                    Uc module = new Uc {
                        QvArticleNo = item.ArticleNr,
                        Serial = item.SerialNr,
                        UsageDays = item.UsageDays,
                        OrderStatus = (string)SJ0.Q903(294),
                        Created = DateTime.Today,
                        MaxUsage = 1
                    };
                    // Id is read from the count before the Add below, so it equals the new
                    // record's index in Activations.
                    l7I moduleActivation = new l7I {
                        Created = module.Created,
                        ModuleId = module.Id,
                        ClientId = QvxApp.AccountManager.jbM().ClientId,
                        DeviceId = QvxApp.AccountManager.jbM().DeviceId,
                        Id = module.Activations.Count,
                        Status = 0
                    };
                    module.Activations.Add(moduleActivation);
                    QvxApp.AccountManager.jbM().Modules.Add(module);
                    // Each article number is appended to result, joined by a separator string
                    // taken from SJ0.
                    LanraVia.HelperX.AddToString(ref result, (string)SJ0.Q903(8200), module.QvArticleNo);
                }
            } finally {
                enumerator.Dispose();
            }
            jjF.c98(jbM());
            // The account is marked verified only after jjF.c98 has been called.
            QvxApp.AccountManager.jbM().Verified = true;
            QvxApp.AccountManager.jbM().DateLastVerified = DateTime.Now;
            vbj?.Invoke();
            wbr();
            ubD?.Invoke(false);
            return result;
        }
        public async Task RefreshAccountAsync() {
            ubD?.Invoke(true);
            // Refreshing awaits P7B.uKQ with both account objects and, unlike the other two
            // operations, does not call jjF.c98.
            await P7B.uKQ(jbM(), Ybv());
            vbj?.Invoke();
            wbr();
            ubD?.Invoke(false);
        }
        public async Task<string> SubmitSerialsAsync(List<Tuple<string, string>> serialsarticles) {
            ubD?.Invoke(true);
            string result = "";
            List<Tuple<string, string>>.Enumerator enumerator = serialsarticles.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    Tuple<string, string> d = enumerator.Current;
                    // Pairs are sent one at a time, each awaited before the next, with Item1
                    // passed first. Each returned value becomes one line of result.
                    string val = await P7B.WKF(d.Item1, d.Item2, jbM());
                    LanraVia.HelperX.AddLine(ref result, val.ToString());
                }
            } finally {
                enumerator.Dispose();
            }
            // Saved once, after all pairs have been submitted.
            jjF.c98(jbM());
            vbj?.Invoke();
            wbr();
            ubD?.Invoke(false);
            return result;
        }
    }
}

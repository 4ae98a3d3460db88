/*
 * Loads the module files for the current client from a file server, refreshes the client id, name
 * and JtlKunde value, and rebuilds the client's module list from its orders. An
 * IS_Erfahrungsschatz module already in the list is carried over, file modules are merged in, and
 * defaults are applied. The busy flags and the ubD callback are set at the start and always reset
 * in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Diagnose;
using LanraVia.Packages;
using BelviVo;

namespace Wj
{
    public partial class HFA
    {
        public async Task TestDefaultModuleList()
        {
            try
            {
                // A return inside try still runs the finally block, so the flags are reset even on
                // this early exit.
                if (HjB.Dl7())
                    return;

                jbn("");
                wby(true);
                ubD?.Invoke(true);

                if (!Ybv().IsOk)
                {
                    await Task.Run(() => { });
                    return;
                }

                // Aus Common-Files werden alle Modul-Dateien geholt
                QvFiles.Server server = new QvFiles.Server(FilesServerSettings, Ybv());
                await RefreshSessionAsync();

                QvFiles           files = new QvFiles();
                QvFiles.FileList  li    = await files.GetFiles(server, CheckReport);
                List<Uc>          fileModules = null;

                QvxApp.Diagnose.AddEvent("", EventType.Info, files.RawData.ResultAsString, false);

                if (li == null)
                {
                    // A null list with an empty raw result resets JtlKunde to 0. A failed result
                    // with text throws that text. Otherwise the method carries on without file
                    // modules.
                    if (files.RawData.ResultAsString == "")
                        jbM().JtlKunde = 0;
                    else if (!files.RawData.IsOk)
                        throw new Exception(files.RawData.ResultAsString);
                }
                else
                {
                    // Only lists with more than 50 entries are filtered: 51 files drop those with
                    // FileSize below 50, while 50 files are all kept.
                    if (li.Files.Count > 50)
                        li.Files = li.Files.Where(fx => fx.FileSize >= 50).ToList();

                    jbM().ClientId = li.ClientId;

                    // ClientName evtl. aendert
                    jbM().Clientname = li.Name;

                    fileModules = li.Files.Select(fx => new Uc(fx)).ToList();
                    jjF.z9E(ref fileModules);
                }

                jbM().JtlKunde = await P7B.KFE(Ybv(), jbM().ClientId);
                await P7B.dFW(jbM(), Ybv());

                // Im Localen Version die Modulen des Users sind gueltig
                if (jbM().ClientId > 0)
                {
                    // Captured before Modules is replaced by the client orders, so it can be
                    // re-added afterwards.
                    var mEr = jbM().Modules?.FirstOrDefault(mM => mM.Typ == ETyp.IS_Erfahrungsschatz);

                    jbM().Modules = await P7B.GetClientOrders(jbM().ClientId);

                    if (mEr != null)
                        jbM().Modules.Add(mEr);

                    jjF.F94(jbM().Modules, fileModules);
                }

                // Modules-Liste pruefen/Anlegen
                if (jbM().Modules == null)
                    jbM().Modules = new List<Uc>();

                L76 defaults = await P7B.oFe(DefaultSettings, jbM().ClientId);
                jbM().Defaults = defaults.Values;
                jbM().ApplyDefaults();
                jbM().CheckModules();

                // Bisherige Trenner, Titel und Webseiten weg
                jbM().RlT();

                vbj?.Invoke();
            }
            finally
            {
                // Runs after success, an early return or an exception.
                wbr();
                wby(false);
                await Task.Run(() => { });
                ubD?.Invoke(false);
            }
        }
    }
}

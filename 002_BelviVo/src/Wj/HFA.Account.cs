using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelviVo;
using LanraVia.User;

namespace Wj
{
    public partial class HFA
    {
        internal Authentification GetAuthentification()
        {
            return GetAuthentication();
        }

        internal bool IsLoggedIn()
        {
            return GetAuthentication()?.IsOk == true;
        }

        /// <summary>
        /// Starts the background licence check.
        /// </summary>
        internal void StartAutoSync()
        {
            StartCheckTimer();
        }

        /// <summary>
        /// Applies the running edition to the registered commands.
        /// </summary>
        internal void KKW()
        {
            Pjf.HlW(QvxApp.ActualVersion);
        }

        /// <summary>
        /// Updates the published licence info.
        /// </summary>
        internal void Tbi()
        {
            RefreshLicenseInfo();
        }

        /// <summary>
        /// Registers this computer on the licence server, then switches the given module.
        /// </summary>
        internal async Task Login(Uc module, bool activate)
        {
            await RegisterDevice();
            if (module != null)
            {
                await SetModuleActivation(module, activate);
            }
        }

        /// <summary>
        /// Switches a module on or off on the licence server; without a module, releases this
        /// computer's activations.
        /// </summary>
        internal async Task<bool> DeactivateAccount(Uc module, bool activate)
        {
            if (module == null)
            {
                await DeactivateAsync();
            }
            else
            {
                await SetModuleActivation(module, activate);
            }
            return true;
        }

        /// <summary>
        /// Switches the given modules on, on the licence server.
        /// </summary>
        internal Task zbQ(List<Uc> modules)
        {
            return UpdateModulesAsync(modules);
        }

        internal Task Ubl()
        {
            return DeactivateAsync();
        }

        internal Task lbK()
        {
            return RefreshModulesAsync();
        }

        internal Task VbF()
        {
            return TestDefaultModuleList();
        }

        /// <summary>
        /// The number of bought modules that are not activated yet.
        /// </summary>
        internal int lbX()
        {
            return jbM()?.Modules?.Count(m => m.LU()) ?? 0;
        }

        /// <summary>
        /// The number of modules activated on this computer.
        /// </summary>
        internal int GetAccountCount()
        {
            return jbM()?.Modules?.Count(m => m.Pj()) ?? 0;
        }

        internal string GetAccountName()
        {
            return jbM()?.Clientname ?? string.Empty;
        }

        internal string GetAccountInfo()
        {
            return ibH();
        }

        internal string AccountCountString => jbM()?.Modules == null ? string.Empty : ModuleCount + SJ0.Q903(902) + ModuleNames;

        /// <summary>
        /// A feature of the running edition; a refusal is reported to the user.
        /// </summary>
        internal bool IsAllowed(Qjd feature)
        {
            return IsFeatureAllowed(feature);
        }

        internal bool IsShaderValid(Qjd shader)
        {
            return IsFeatureAllowed(shader);
        }

        /// <summary>
        /// Whether the running edition has all the features, without asking or reporting.
        /// </summary>
        internal bool HasFeatures(IEnumerable<Qjd> features)
        {
            return features == null || features.All(f => QvxApp.ActualVersion.y1hd(f));
        }

        internal bool HasLicenses(List<Uc> modules)
        {
            return AreModulesAllowed(modules);
        }

        /// <summary>
        /// Whether a map package of a licence module may be opened.
        /// </summary>
        internal bool IsPackageValid(string moduleId, string name)
        {
            return IsUsageAllowed(moduleId, name);
        }

        /// <summary>
        /// Whether the module is licensed, without asking or reporting.
        /// </summary>
        internal bool ybs(Uc module)
        {
            return module == null || IsModuleUsageAllowed(module);
        }

        /// <summary>
        /// Admin testing lifts the export limits; no account of the program is an admin tester.
        /// </summary>
        internal bool Ob8()
        {
            return false;
        }
    }
}

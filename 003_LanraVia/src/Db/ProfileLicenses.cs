using System.Collections.Generic;
using System.Linq;
using LanraVia.Navi.Profiles;
using Wj;

namespace LanraVia.Db
{
    public static class ProfileLicenses
    {
        /// <summary>
        /// The licence modules a route of the profile needs: the module of its router database,
        /// when that is a map of an open database with a module id.
        /// </summary>
        public static List<Uc> Of(Profile a_profile)
        {
            var modules = new List<Uc>();
            if (a_profile == null || !a_profile.HasRouterDb || string.IsNullOrEmpty(a_profile.RouterDb) || DefaultTables.DbOperations == null)
                return modules;
            var routerDb = DefaultTables.DbOperations.AllDbs
                .SelectMany(db => db.GetCategories(EnumsConsts.eDatatypes.Map).SelectMany(db.GetMarks))
                .OfType<MapItem>().FirstOrDefault(m => m.Url == a_profile.RouterDb);
            string moduleId = routerDb?.GetModuleId();
            if (ModuleIdHelper.IsModuleId(moduleId))
                modules.Add(new Uc { Id = int.Parse(moduleId) });
            return modules;
        }
    }
}

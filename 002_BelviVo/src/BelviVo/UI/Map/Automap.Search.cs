using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Search;
using BelviVo.Search;
using BelviVo.Settings;

namespace BelviVo.UI.Map
{
    public partial class Automap
    {
        /// <summary>
        /// Searches the maps at the centre as the automatic map search does and puts the one of
        /// the asked scale in place of the map shown: the next larger or smaller scale, or the
        /// largest or smallest found. Nothing changes when no such map is found.
        /// </summary>
        private static async Task BmT(IMarkEx mapex, Coordinate center, WhatMap whatmap)
        {
            var parameter = SearchParameter.AutoMap;
            parameter.Where = QvxApp.Settings.Search.AutoMapWhere;
            parameter.Filter = QvxApp.Settings.Search.AutoMapFilter;
            parameter.SelectInResults = mapex;

            ViewModel viewmodel = mapex?.Viewmodel ?? (ViewModel)QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.Maps);
            var databases = await QvxApp.ConnectionManager.GetSearchDatabases(parameter.Where, viewmodel);
            var worker = new Worker(QvxApp.MapsManager.Active._mapControlQvm3, null, databases, viewmodel, 0, null, null, center, false);
            await worker.Run(parameter, false);

            // A larger scale has a smaller denominator (1:25000 is larger than 1:100000).
            int current = (mapex?.Mark as MapItem)?.Scale ?? 0;
            var maps = worker.Results.Marks.Where(m => m.Mark is MapItem && !m.IsSame(mapex)).OrderBy(m => ((MapItem)m.Mark).Scale).ToList();
            var larger = maps.Where(m => current == 0 || ((MapItem)m.Mark).Scale < current).ToList();
            var smaller = maps.Where(m => current == 0 || ((MapItem)m.Mark).Scale > current).ToList();
            IMarkEx found = whatmap switch
            {
                WhatMap.LargerScale => larger.LastOrDefault(),
                WhatMap.LargestScale => larger.FirstOrDefault(),
                WhatMap.SmallerScale => smaller.FirstOrDefault(),
                WhatMap.SmallestScale => smaller.LastOrDefault(),
                _ => null
            };
            if (found != null)
                QvxApp.MapsManager.Active.AddSelectionNow(new Selection(found), MapSettings.ShowInMapParameters.ReplaceMainmapCurrent);
        }
    }
}

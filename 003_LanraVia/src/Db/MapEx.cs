using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A map with its state in a map window: the POI source of a POI layer and the categories of
    /// it that are shown, the vector map of a qmv map, whether calibration points are shown.
    /// </summary>
    public class MapEx : IMarkEx
    {
        private readonly List<Category> _visiblePoiCategories = new List<Category>();

        public MapEx(MapItem a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public MapItem Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (MapItem)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Map;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }
        public bool ShowCalpoints { get; set; }
        public IPoiSource PoiSource { get; set; }
        public VectorMap VectorMap { get; set; }
        /// <summary>
        /// The area of the map.
        /// </summary>
        public LocationArea BoundingBox => Mark?.Area(0);

        public List<Category> VisiblePoiCategories => _visiblePoiCategories.ToList();

        public bool GetCatVisible(Category a_category)
        {
            return _visiblePoiCategories.Contains(a_category);
        }

        public void SetCatVisible(Category a_category, bool a_visible)
        {
            _visiblePoiCategories.Remove(a_category);
            if (a_visible)
                _visiblePoiCategories.Add(a_category);
        }

        /// <summary>
        /// The legend of the map: a file beside the map file named like it with "_legend"
        /// (image, page or document). a_isWebContent tells a page. Empty when there is none;
        /// a_path is the folder where it is looked for.
        /// </summary>
        public string GetLegend(out string a_path, out bool a_isWebContent)
        {
            a_path = "";
            a_isWebContent = false;
            if (Mark.IsOnlineMap || Mark.IsInternalMap)
                return "";
            string mapfile = Rootfolder.ToRealPath(Mark.Url);
            a_path = Path.GetDirectoryName(mapfile) ?? "";
            string stem = Path.Combine(a_path, Path.GetFileNameWithoutExtension(mapfile) + "_legend");
            string file = new[] { ".html", ".htm", ".png", ".jpg", ".pdf" }.Select(e => stem + e).FirstOrDefault(File.Exists);
            if (file == null)
                return "";
            a_isWebContent = file.EndsWith(".html") || file.EndsWith(".htm");
            return file;
        }

        public Task Save(bool a_full)
        {
            Viewmodel?.SaveMap(Mark);
            return Task.CompletedTask;
        }
    }
}

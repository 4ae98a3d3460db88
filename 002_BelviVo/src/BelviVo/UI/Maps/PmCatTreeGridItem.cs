/*
 * Shows one POI category as a child row in the map tree, with an icon taken from the parent map's
 * POI source and a checkbox that switches that category on the map. Decoded icons go into a static
 * cache shared by every instance. The cache key includes the render theme name, so switching
 * themes loads fresh images. Changing visibility writes the flag to the map, then asks each map
 * control to refresh.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Pois;
using LanraVia.Portal;

namespace BelviVo.UI.Maps
{
    public class PmCatTreeGridItem : PmTreeGridItem
    {
        private Category _category;
        private static LanraVia.ObjectCache<string, Image> _listIconCache = new LanraVia.ObjectCache<string, Image>();

        public PmCatTreeGridItem(IMarkEx markEx, Category category) : base(markEx)
        {
            _category = category;
        }

        protected override Image Icon
        {
            get
            {
                Image img = null;
                var poiSource = (IPoiSource)((MapEx)MarkEx).PoiSource;
                int imgsize = 16;
                // Key joins icon, theme name and size, e.g. icon "a" under theme "T" gives
                // "a>T>16".
                string cachekey = _category.Icon + ">" + poiSource.RenderthemeEx.Name + ">" + imgsize;
                try
                {
                    if (!_listIconCache.TryGetValue(cachekey, out img))
                    {
                        object o = poiSource.GetListIcon(_category.Icon);
                        // Byte results are decoded at 16 px and cached; Bitmap results are
                        // returned as they are without being cached.
                        if (o is byte[])
                        {
                            img = EtoHelper.LoadBitmap(o as byte[], "", imgsize);
                            _listIconCache.AddItem(cachekey, img);
                        }
                        else if (o is Bitmap)
                            img = (Bitmap)o;
                    }
                }
                catch { }
                return img;
            }
        }

        public override string NameStatus => _category.Label;

        public override bool Visible
        {
            get => ((MapEx) MarkEx).GetCatVisible(_category);
            set
            {
                ((MapEx)MarkEx).SetCatVisible(_category, value);
                var selection = new Selection(MarkEx);
                foreach (MapControlWithToolbar mapcontrol in QvxApp.MapsManager)
                    mapcontrol.UpdateAfterChange(selection, null, _category.IsSurface ? WhatsChanging.RepaintBitmap : WhatsChanging.SubLayers);
            }
        }
    }
}

using LanraVia.Db;

namespace SylaNor.Maps
{
    public partial class WorldMapControl
    {
        public void ZoomTo(Selection selection)
        {
            var area = selection?.BoundingBox;
            if (area != null)
                CurrentVisibleMapDetail = area;
        }
    }
}

namespace BelviVo.UI.Maps
{
    public class MapScalePanel
    {
    }
}

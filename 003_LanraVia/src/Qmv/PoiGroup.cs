namespace LanraVia.Qmv
{
    public class PoiGroup
    {
    }
}

namespace LanraVia.Qmv
{
    public class VecmapSettings
    {
    }
}

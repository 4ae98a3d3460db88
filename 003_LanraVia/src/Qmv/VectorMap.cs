namespace LanraVia.Qmv
{
    public class VectorMap
    {
    }
}

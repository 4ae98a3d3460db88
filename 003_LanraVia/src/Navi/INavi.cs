namespace LanraVia.Navi
{
    public interface INavi
    {
    }
}

namespace LanraVia.Maps
{
    public interface INativeMapControl
    {
    }
}

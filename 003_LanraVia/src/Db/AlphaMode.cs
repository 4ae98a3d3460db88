namespace LanraVia.Db
{
    public enum AlphaMode
    {
        Opaque
    }
}

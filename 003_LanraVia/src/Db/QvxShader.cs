namespace LanraVia.Db
{
    public enum QvxShader
    {
        DemShader
    }
}

namespace LanraVia.Db
{
    public class MagVarWmm
    {
    }
}

namespace LanraVia.Db
{
    public class ProjParamsEx
    {
    }
}

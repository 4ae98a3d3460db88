namespace LanraVia.Db
{
    public class MobacMap
    {
    }
}

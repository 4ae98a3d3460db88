namespace LanraVia.Db
{
    public class MadMapperConfig
    {
    }
}

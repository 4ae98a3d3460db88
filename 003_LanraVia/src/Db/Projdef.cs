namespace LanraVia.Db
{
    public class Projdef
    {
    }
}

namespace LanraVia.Db
{
    public class Worldfile
    {
    }
}

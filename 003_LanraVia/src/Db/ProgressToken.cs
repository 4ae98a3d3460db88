namespace LanraVia.Db
{
    public class ProgressToken
    {
    }
}

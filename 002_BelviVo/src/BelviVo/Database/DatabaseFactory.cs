namespace BelviVo.Database
{
    public class DatabaseFactory
    {
    }
}

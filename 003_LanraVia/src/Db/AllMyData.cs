namespace LanraVia.Db
{
    public class AllMyData
    {
    }
}

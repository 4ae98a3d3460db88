namespace LanraVia.Db
{
    public class CatEx
    {
    }
}

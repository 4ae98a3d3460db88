namespace LanraVia.Db
{
    public class ActionMarkEx
    {
    }
}

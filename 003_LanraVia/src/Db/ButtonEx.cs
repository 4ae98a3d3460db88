namespace LanraVia.Db
{
    public class ButtonEx
    {
    }
}

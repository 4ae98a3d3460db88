namespace LanraVia.Db
{
    public class UITools
    {
    }
}

namespace LanraVia.Db
{
    public class WjTexts
    {
    }
}

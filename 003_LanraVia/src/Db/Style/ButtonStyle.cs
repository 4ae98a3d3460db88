namespace LanraVia.Db.Style
{
    public class ButtonStyle
    {
    }
}

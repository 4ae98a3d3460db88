namespace LanraVia.Geo
{
    public class ButtonPlus
    {
    }
}

namespace LanraVia.Qmv
{
    public class StyleTags
    {
    }
}

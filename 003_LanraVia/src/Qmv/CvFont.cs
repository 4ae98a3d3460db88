namespace LanraVia.Qmv
{
    public class CvFont
    {
    }
}

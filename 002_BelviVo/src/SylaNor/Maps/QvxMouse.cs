namespace SylaNor.Maps
{
    public class QvxMouse
    {
    }
}

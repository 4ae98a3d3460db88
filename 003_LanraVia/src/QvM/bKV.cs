namespace LanraVia.QvM
{
    public class bKV
    {
    }
}

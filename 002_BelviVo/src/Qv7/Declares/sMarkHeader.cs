namespace Qv7.Declares
{
    public class sMarkHeader
    {
    }
}

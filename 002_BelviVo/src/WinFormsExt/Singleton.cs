namespace WinFormsExt
{
    public class Singleton
    {
    }
}

namespace QvXApp
{
    public class OemConfig
    {
    }
}

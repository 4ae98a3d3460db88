namespace UI
{
    public class UX
    {
    }
}

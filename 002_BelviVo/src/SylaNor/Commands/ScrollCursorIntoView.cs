namespace SylaNor.Commands
{
    public class ScrollCursorIntoView
    {
    }
}

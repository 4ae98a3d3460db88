namespace SylaNor.Commands
{
    public class IsWorldmode
    {
    }
}

namespace SylaNor.Commands
{
    public class SetWorldmode
    {
    }
}

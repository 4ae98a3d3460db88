namespace SylaNor.Commands
{
    public class GetMapForm
    {
    }
}

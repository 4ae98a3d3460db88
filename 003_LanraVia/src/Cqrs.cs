namespace LanraVia
{
    public class Cqrs
    {
        public class QCommands
        {
        }
    }
}

namespace BelviVo.Commands
{
    public static class ExecuteCommands
    {
    }
}

namespace BelviVo.Messaging
{
    public static class QvxTask
    {
    }
}

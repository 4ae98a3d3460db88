namespace LansaRioMessageLogger
{
    internal struct MsgLoggerFileDevice
    {
    }
}

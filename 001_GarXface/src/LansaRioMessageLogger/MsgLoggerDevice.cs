namespace LansaRioMessageLogger
{
    internal struct MsgLoggerDevice
    {
    }
}

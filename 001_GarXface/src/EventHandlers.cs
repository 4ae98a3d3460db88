namespace GarXface
{
    /// <summary>
    /// Delegates of the transfer events that Gps raises.
    /// </summary>
    public static class EventHandlers
    {
        public delegate void NotifyTotalHandler(int total);

        public delegate void NotifyCurrentHandler(int current);

        public delegate void NotifyTransferCompleteHandler();

        public delegate void NotifyTransferCanceledHandler();

        public delegate bool InquireAbortHandler();
    }
}

namespace Wj
{
    /// <summary>
    /// Part of the string hiding: DoitOnce would make the hidden tables ready.
    /// </summary>
    public static class Initializer
    {
        public static void DoitOnce()
        {
            RJo.KP9YRz();
        }
    }
}

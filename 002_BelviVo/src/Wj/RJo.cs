namespace Wj
{
    /// <summary>
    /// Part of the string and type hiding: called first in constructors, it would make the hidden
    /// tables ready. Those tables are not part of the code, so there is nothing to prepare.
    /// </summary>
    public static class RJo
    {
        public static void KP9YRz()
        {
        }
    }
}

using System;

namespace LanraVia.Db
{
    /// <summary>
    /// A file that may not or cannot be read.
    /// </summary>
    public class QvxAccessViolationException : Exception
    {
        public QvxAccessViolationException(string a_message, Exception a_inner)
            : base(a_message, a_inner)
        {
        }
    }
}

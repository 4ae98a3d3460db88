using System;

namespace Qv7.Declares
{
    [Serializable()]
    public class sMarkHeader
    {
        public string info;
    }
}

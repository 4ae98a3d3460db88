namespace Wj
{
    /// <summary>
    /// One reply: a three-digit code and its text; sJE tells whether the connection closes after it.
    /// </summary>
    public class HwP
    {
        private readonly bool _close;

        public HwP(int code, string text, bool close = false)
        {
            Code = code;
            Text = text;
            _close = close;
        }

        public int Code { get; }

        public string Text { get; }

        public bool sJE()
        {
            return _close;
        }

        public static implicit operator string(HwP reply)
        {
            return reply.Code + " " + reply.Text;
        }
    }
}

namespace Wj
{
    /// <summary>
    /// One line of a licence-server reply.
    /// </summary>
    public class iWQ
    {
        public string data { get; set; }
    }
}

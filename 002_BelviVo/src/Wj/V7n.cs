namespace Wj
{
    /// <summary>
    /// The device and program version sent when a licence is taken or given back.
    /// </summary>
    public class V7n
    {
        public int DeviceId { get; set; }

        public string QvxVersion { get; set; }
    }
}

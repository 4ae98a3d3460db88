namespace LanraVia.NetDrop
{
    /// <summary>
    /// Settings of receiving files dropped over the network.
    /// </summary>
    public class DropSettings
    {
        /// <summary>
        /// True while the program listens for dropped files.
        /// </summary>
        public bool Listening { get; set; }
    }
}

namespace LanraVia.Portal
{
    /// <summary>
    /// A resource of an activated module and the file it is stored in.
    /// </summary>
    public class ActivationInfo
    {
        public string Name { get; set; }

        public string FileName { get; set; }
    }
}

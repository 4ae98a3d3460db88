namespace LanraVia.Files
{
    /// <summary>
    /// A file or folder of a portable (media) device.
    /// </summary>
    public class PortableDeviceObject
    {
        protected PortableDeviceObject()
        {
        }

        public PortableDeviceObject(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; protected set; }

        public string Name { get; protected set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

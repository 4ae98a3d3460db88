namespace LanraVia.Live.Cloud
{
    public interface ICloudServices
    {
    }
}

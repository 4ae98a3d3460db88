namespace LanraVia.Exif
{
    public class ExifFile
    {
    }
}

namespace LanraVia.Db
{
    public enum QmzImageFormat
    {
        Jpg,
        Png
    }
}

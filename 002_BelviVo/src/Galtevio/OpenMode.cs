namespace Galtevio
{
    public enum OpenMode
    {
    }
}

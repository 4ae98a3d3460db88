namespace LanraVia.Files
{
    public enum QvVersionType
    {
        OnlyQvNotEr
    }
}

namespace LanraVia.Geo
{
    public enum SKColors_
    {
        Black,
        White
    }
}

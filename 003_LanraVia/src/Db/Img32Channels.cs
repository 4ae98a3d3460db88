namespace LanraVia.Db
{
    public enum Img32Channels
    {
        U8C4
    }
}

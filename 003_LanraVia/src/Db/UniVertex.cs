namespace LanraVia.Db
{
    public struct UniVertex
    {
    }
}

namespace LanraVia.Db
{
    public static class DiagramExtensions
    {
    }
}

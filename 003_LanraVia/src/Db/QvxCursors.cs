namespace LanraVia.Db
{
    public static class QvxCursors
    {
    }
}

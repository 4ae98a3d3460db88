namespace LanraVia.Db
{
    public static class CopyPasteSelections
    {
    }
}

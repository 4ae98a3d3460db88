namespace LanraVia.Db
{
    public enum Images
    {
        Eraser
    }
}

namespace LanraVia.Files
{
    public static class Filetypes
    {
    }
}

namespace LanraVia.Db
{
    public static class WebResourceCss
    {
    }
}

namespace BelviVo.Packages
{
    /// <summary>
    /// The names of the map package articles. The catalog itself is not in the sources, so an
    /// article is named by its number.
    /// </summary>
    public static class PackageCatalog
    {
        public static string GetArticlename(string articleno)
        {
            return articleno;
        }
    }
}

namespace Wj
{
    public static class UcExtensions
    {
        /// <summary>
        /// True when no licence is needed for the entry: no module, or a free article.
        /// </summary>
        public static bool HWf(this Uc module)
        {
            return module == null || string.IsNullOrEmpty(module.QvArticleNo) || ModuleLicensing.IsFreeArticle(module.QvArticleNo);
        }
    }
}

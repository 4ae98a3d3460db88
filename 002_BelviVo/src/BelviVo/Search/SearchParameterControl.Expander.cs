namespace BelviVo.Search
{
    public partial class SearchParameterControl
    {
        /// <summary>
        /// Folds the search options away.
        /// </summary>
        public void CollapseExpander()
        {
            _expander.Expanded = false;
        }
    }
}

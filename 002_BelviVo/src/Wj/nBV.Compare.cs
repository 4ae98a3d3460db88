namespace Wj
{
    public partial class nBV
    {
        /// <summary>
        /// How much of two layouts T0a compares; All is the full match, the same as TypeAndElement.
        /// </summary>
        public enum wba
        {
            TypeAndElement,
            ElementOnly,
            ElementAndCount,
            All = TypeAndElement
        }
    }
}

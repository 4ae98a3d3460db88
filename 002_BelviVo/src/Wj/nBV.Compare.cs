namespace Wj
{
    public partial class nBV
    {
        public enum wba
        {
            TypeAndElement,
            ElementOnly,
            ElementAndCount,
            All
        }
    }
}

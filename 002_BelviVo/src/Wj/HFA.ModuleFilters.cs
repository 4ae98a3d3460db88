namespace Wj
{
    public partial class HFA
    {
        private sealed partial class ModuleLambdas
        {
            private static readonly ed _orderFilters = new ed();

            /// <summary>
            /// The order-status filters of the licence summary: bought, ordered, added.
            /// </summary>
            internal bool bsk(Uc m)
            {
                return _orderFilters.bsk(m);
            }

            internal bool bsl(Uc m)
            {
                return _orderFilters.bsl(m);
            }

            internal bool bsm(Uc m)
            {
                return _orderFilters.bsm(m);
            }
        }
    }
}

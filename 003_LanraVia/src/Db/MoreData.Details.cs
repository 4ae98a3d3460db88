using System;
using BelviVo.UI.Xplorer;

namespace LanraVia.Db
{
    public partial class MoreData
    {
        /// <summary>
        /// Makes the details page of the mark for the details control.
        /// </summary>
        public Func<DetailsControl, object> DetailsMoreDataFunc { get; set; }
    }
}

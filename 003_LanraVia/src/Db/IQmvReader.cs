using System.Collections.Generic;

namespace LanraVia.Db
{
    /// <summary>
    /// A layer that draws one or several vector maps (qmv).
    /// </summary>
    public interface IQmvReader
    {
        /// <summary>
        /// The maps the layer draws.
        /// </summary>
        List<IMarkEx> AllQmvAsMarkEx { get; }
    }
}

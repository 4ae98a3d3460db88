using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    public interface IExternalDataProvider
    {
        Capabilities Capabilities { get; }

        Task<List<IMarkEx>> Receive();

        Task Send(List<IMarkEx> marks);

        Task Remove(IMarkEx markex);
    }
}
